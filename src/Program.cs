/*
 * Registers code-page encodings, which the Shift_JIS reads need, then converts the folder's XML
 * entries only if the argument check succeeds.
 */
using System.Text;

namespace ring2mt
{
    class Program
    {
        private static ring2mt rmmain;

        static void Main(string[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            rmmain = new ring2mt();
            if (rmmain.SetInputParam(args))
            {
                rmmain.mainFileLoop();
            }
        }
    }
}
