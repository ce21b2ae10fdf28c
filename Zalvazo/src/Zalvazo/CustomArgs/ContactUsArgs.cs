/*
 * Declares the handler signature for contact-us events carrying ContactUsArgs.
 */
namespace Zalvazo.CustomArgs
{
    public delegate void ContactUsEventHandler(object sender, ContactUsArgs e);
}
