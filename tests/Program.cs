namespace Zalvazo.Tests
{
    /// <summary>
    /// The tests build as an executable so that a test can run program code in a domain whose
    /// entry assembly is this one, as the program's own starts are.
    /// </summary>
    static class Program
    {
        static void Main() { }
    }
}
