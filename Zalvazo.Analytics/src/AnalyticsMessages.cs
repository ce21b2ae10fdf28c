/*
 * Holds one event message; its property names become the JSON keys that Analytics writes, so
 * renaming a property changes the wire format.
 */
using Newtonsoft.Json;
namespace Zalvazo
{
    internal class AnalyticsMessages
    {
       
       public string app { get; set; } 
       public string major { get; set; } 
       public string minor { get; set; } 
       public string build { get; set; }
       public string evcat { get; set; }
       public string evname { get; set; }
       public string evdata { get; set; }
       public string evstatus { get; set; }
       public string evgroup { get; set; }
       public string evextra { get; set; }


        public void SetExtraData(object eventExtra)
        {
            if (eventExtra == null)
            {
                evextra = string.Empty;
            }
            else if (eventExtra.GetType() == typeof(string))
            {
                evextra = System.Convert.ToString(eventExtra);
            }
            else
            {
                // Any other type is nested as escaped JSON text; for example, new { x = 1 }
                // becomes {"x":1} inside evextra.
                evextra = JsonConvert.SerializeObject(eventExtra);
            }
        }

    }

}
