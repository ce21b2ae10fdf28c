/*
 * Pairs a CallbackMessage with the cell it concerns; both are set once in the constructor and read
 * through two getters.
 */
using System.Windows.Forms;

using Zalvazo.DeviceSeeds;
using BraveRia;
using BraveRia.Schema.SD;

namespace Zalvazo.ViewData
{
    public class ICellCallbackArgs
    {    
        public ICellCallbackArgs(CallbackMessage message,ICell cell)
        {
            iMessage = message;
            iCell = cell;
        }

        public ICell Cell
        {
            get { return iCell; }
        }

        public CallbackMessage Message
        {
            get { return iMessage; }
        }

      
        private CallbackMessage iMessage;
        private ICell iCell;
    }
}
