/*
 * Lets an object build the adorner for a given UI element.
 */
using System.Windows;
using System.Windows.Documents;

namespace Zalvazo.Interfaces
{
    public interface ISelfCreatingAdorner
    {
        Adorner CreateNewAdorner(UIElement adornedElement);
    }
}
