/*
 * Runs a command by returning its GetResult value directly, with no extra handling.
 */
namespace A
{
    internal class JFY : RFY
    {
        public JFY()
        {
        }

        public TResult G<TResult>(WFY<TResult> command) => command.GetResult();
    }
}
