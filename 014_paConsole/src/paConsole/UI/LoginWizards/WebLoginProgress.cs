/*
 * Shows web-login status on the load screen through ApplicationLoadInformation. SetText writes
 * plain text with an empty link. SetSplashText writes the sign-in instructions and then three link
 * texts, with the last link pointing at the URL passed in.
 */
using CalnoRix.General;

namespace paConsole.UI.LoginWizards
{
    public class WebLoginProgress : IWebLoginProgress
    {
        public void SetText(string text)
        {
            ApplicationLoadInformation.SetText(text, "");
        }

        public void SetSplashText(string url)
        {
            var line1 = "We have opened the sign in page in your browser. After you\n";
            var line2 = "sign in you'll be brought back here to access the Console.\n";
            var line3 = "If you need help,";
            var line4 = "or\n";
            var line5 = "If the browser did not open,";
           
            // Width 0 adds no padding, but {3,43} right-aligns line4 in a 43-character field, so
            // "or\n" is preceded by spaces.
            ApplicationLoadInformation.SetText(string.Format("{0,0}{1,0}{2,0}{3,43}{4,0}", line1, line2, line3, line4, line5), "");

            var link1 = "read the documentation";
            var link2 = "contact Support.\n";
            var link3 = "click here.";

            ApplicationLoadInformation.SetText(link1, "https://support.vendor.example/docs/sign-in-to-the-real-time-console");
            ApplicationLoadInformation.SetText(link2, "https://support.vendor.example/docs/ticket-deflector/ask-us-anything");
            // The caller's url backs the "click here." text, so the sign-in page can be opened by
            // hand.
            ApplicationLoadInformation.SetText(link3, url);
        }
    }
}
