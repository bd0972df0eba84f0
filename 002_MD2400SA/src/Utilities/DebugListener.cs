/*
 * A trace listener that raises DebugReceived, with itself as sender, for every Write or WriteLine;
 * the empty default handler means raising it never needs a null check.
 */
using MisaVia.Delegates;

namespace MD2400SA.Utilities
{
    public class DebugListener : System.Diagnostics.TraceListener
    {
        public event VoidGeneric<string> DebugReceived = (a, b) => { };

        public override void Write(string message)
        {
            WriteLine(message);
        }

        public override void WriteLine(string message)
        {
            DebugReceived(this, message);
        }
    }
}
