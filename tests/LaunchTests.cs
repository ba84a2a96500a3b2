/*
 * Checks what the phone shows after start-up with and without a stored user, how the bottom bar
 * switches the main screen's tabs, and that the forgot-password page opens and back returns from
 * it.
 */
using Xunit;

namespace TabsApp.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void NothingStoredOpensTheLoginTab()
        {
            var steps = Phone.Run(Phone.NewData(), "");

            Assert.Contains("finished: SplashActivity\nstarted: MainActivity\n", steps[0]);
            Assert.EndsWith("screen: MainActivity\nfield edit_text_Username: \nfield edit_text_Password: \nbar: menu_home* menu_grave menu_profile (shifting off)\n", steps[0]);
        }

        [Fact]
        public void StoredUserOpensTheReportsPage()
        {
            var data = Phone.NewData();
            // A stored user id makes start-up skip MainActivity and load the reports page with
            // that id as api-login.
            Phone.SignIn(data, "0f8fad5b-d9cb-469f-a165-70867728950e");

            var steps = Phone.Run(data, "");

            Assert.DoesNotContain("MainActivity", steps[0]);
            Assert.Contains("screen: LoggedinActivity\npage reports_view: https://www.dealerhub.example/account/reports/mobile-reports?apptype=android&api-login=0f8fad5b-d9cb-469f-a165-70867728950e\nbar:", steps[0]);
        }

        [Fact]
        public void TheMainBarSwitchesTabs()
        {
            var steps = Phone.Run(Phone.NewData(), "nav menu_grave\nnav menu_profile\nnav menu_home\n");

            // menu_grave shows the register page with api-login=logout, menu_profile shows the
            // news page, and menu_home brings back the two empty sign-in fields; the star marks
            // the checked item.
            Assert.EndsWith("screen: MainActivity\npage register_view: https://www.tradeportal.example/register?apptype=android&api-login=logout\nbar: menu_home menu_grave* menu_profile (shifting off)\n", steps[1]);
            Assert.EndsWith("screen: MainActivity\npage news_view: https://www.tradeportal.example/news?apptype=android\nbar: menu_home menu_grave menu_profile* (shifting off)\n", steps[2]);
            Assert.EndsWith("screen: MainActivity\nfield edit_text_Username: \nfield edit_text_Password: \nbar: menu_home* menu_grave menu_profile (shifting off)\n", steps[3]);
        }

        [Fact]
        public void ForgotOpensItsPageAndBackReturns()
        {
            var steps = Phone.Run(Phone.NewData(), "click btForgot\nback\n");

            // This is an exact match: the loading toast is shown and already cancelled by the end
            // of the click step, before the screen is printed.
            Assert.Equal("started: ForgotActivity\ntoast: Loading Data...\ntoast cancelled\nscreen: ForgotActivity\npage forgot_view: https://www.tradeportal.example/forgot-password?apptype=android\n", steps[1]);
            Assert.StartsWith("finished: ForgotActivity\nscreen: MainActivity\n", steps[2]);
        }
    }
}
