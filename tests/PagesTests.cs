/*
 * Drives the phone through scripted taps and link loads and checks what each tab loads and where
 * each link goes: it may stay on the tab's page, go back to the tab's start page, open in the
 * browser, or start another screen. Each test gets a fresh data folder and may store a sign-in
 * first. It then passes newline-separated actions to Phone.Run and asserts on the printed steps,
 * where steps[N] is the output after the N-th action. The constants are the expected page lines
 * for each tab's start page.
 */
using Xunit;

namespace TabsApp.Tests
{
    public class PagesTests
    {
        /// <summary>
        /// User id stored by SignIn; the signed-in start pages must carry it as their api-login
        /// value.
        /// </summary>
        const string Id = "5e4d3c2b-1a0f-4e9d-8c7b-6a5f4e3d2c1b";
        const string Portal = "https://www.tradeportal.example";
        const string Hub = "https://www.dealerhub.example";
        /// <summary>
        /// Signed-out register page, which carries api-login=logout instead of a user id.
        /// </summary>
        const string Register = "page register_view: " + Portal + "/register?apptype=android&api-login=logout\n";
        const string Reports = "page reports_view: " + Hub + "/account/reports/mobile-reports?apptype=android&api-login=" + Id + "\n";
        const string Order = "page order_view: " + Hub + "/account/new-order?apptype=android&api-login=" + Id + "\n";
        const string Profile = "page profile_view: " + Hub + "/account/profile?apptype=android&api-login=" + Id + "\n";

        /// <summary>
        /// With Id stored in the data folder before launch, the phone starts on LoggedinActivity,
        /// so steps[1] is the first action's output there.
        /// </summary>
        static string[] SignedIn(string actions)
        {
            var data = Phone.NewData();
            Phone.SignIn(data, Id);
            return Phone.Run(data, actions);
        }

        [Fact]
        public void TheRegisterButtonOpensTheRegisterTab()
        {
            var steps = Phone.Run(Phone.NewData(), "click btRegister\n");

            // Exact match: the bar line marks the selected item with a star, and shifting stays
            // off.
            Assert.Equal("screen: MainActivity\n" + Register + "bar: menu_home menu_grave* menu_profile (shifting off)\n", steps[1]);
        }

        [Fact]
        public void TheRegisterTabRoutesLinksAndRestoresItsPage()
        {
            // Action 7 reloads login-trader so that, after /account signs in and the logout
            // returns to MainActivity, action 11 can show that the register tab restores that
            // page.
            var steps = Phone.Run(Phone.NewData(), "nav menu_grave\nlink " + Portal + "/site/login-trader\nlink " + Portal + "/\nlink " + Portal + "/r?applink=1\n"
                + "link " + Portal + "/r?applink=0\nlink https://else.example/\nlink " + Portal + "/site/login-trader\nlink " + Portal + "/account\n"
                + "nav nav_profile\nlink " + Hub + "/logout\nnav menu_grave\n");

            Assert.Contains("page register_view: " + Portal + "/site/login-trader\n", steps[2]);
            // The bare portal root only reloads the register page (checked next) and starts no
            // screen.
            Assert.DoesNotContain("started:", steps[3]);
            Assert.Contains(Register, steps[3]);
            Assert.Contains(Register, steps[4]);
            Assert.StartsWith("browser: " + Portal + "/r?applink=0\n", steps[5]);
            Assert.StartsWith("browser: https://else.example/\n", steps[6]);
            // A portal /account link starts LoggedinActivity, unlike the other portal paths.
            Assert.StartsWith("started: LoggedinActivity\nscreen: LoggedinActivity\n", steps[8]);
            Assert.Contains("page register_view: " + Portal + "/site/login-trader\n", steps[11]);
        }

        [Fact]
        public void TheNewsTabRoutesLinks()
        {
            // A path that merely contains /account (/x/account) keeps the news page, and a /news/
            // path opens an article screen.
            var steps = Phone.Run(Phone.NewData(), "nav menu_profile\nlink " + Portal + "/x/account\nlink " + Portal + "/news/42\nback\n"
                + "link " + Portal + "/y?applink=1\nlink " + Portal + "/y?applink=0\nlink https://else.example/z\n");

            string news = "page news_view: " + Portal + "/news?apptype=android\n";
            Assert.Contains(news, steps[2]);
            // The article URL gets apptype=android appended.
            Assert.Equal("started: NewsArticleActivity\nscreen: NewsArticleActivity\npage news_article_view: " + Portal + "/news/42?apptype=android\n", steps[3]);
            // Back finishes the article screen and shows the news page again.
            Assert.StartsWith("finished: NewsArticleActivity\nscreen: MainActivity\n" + news, steps[4]);
            Assert.Contains(news, steps[5]);
            Assert.StartsWith("browser: " + Portal + "/y?applink=0\n", steps[6]);
            Assert.StartsWith("browser: https://else.example/z\n", steps[7]);
        }

        [Fact]
        public void TheSignedInScreenDoesNotShiftAndBackStays()
        {
            // Back on the signed-in screen neither finishes nor changes it, so the exact output is
            // the page and the bar with nav_reports selected.
            var steps = SignedIn("back\n");

            Assert.Equal("screen: LoggedinActivity\n" + Reports + "bar: nav_reports* nav_order nav_news nav_profile (shifting off)\n", steps[1]);
        }

        [Fact]
        public void ReportsRoutesLinks()
        {
            // /account with or without a trailing slash and applink=1 keep the reports page, while
            // the deeper /account/deep path goes to the browser.
            var steps = SignedIn("link " + Hub + "/account\nlink " + Hub + "/account/\nlink " + Hub + "/a?applink=1\nlink " + Hub + "/account/deep\nlink " + Hub + "/a?applink=0\n");

            Assert.StartsWith("screen: LoggedinActivity\n" + Reports, steps[1]);
            Assert.StartsWith("screen: LoggedinActivity\n" + Reports, steps[2]);
            Assert.StartsWith("screen: LoggedinActivity\n" + Reports, steps[3]);
            Assert.StartsWith("browser: " + Hub + "/account/deep\n", steps[4]);
            Assert.StartsWith("browser: " + Hub + "/a?applink=0\n", steps[5]);
        }

        [Fact]
        public void OrderRoutesLinksRefreshesAndRestoresItsPage()
        {
            string checkout = "page order_view: " + Hub + "/shop/checkout\n";
            // Checkout is reloaded between actions so that each of swipe, /account,
            // /account/orders and applink=1 is seen resetting the tab to its start page. After a
            // logout and a new /account sign-in, action 17 shows that the tab restores checkout
            // from action 12.
            var steps = SignedIn("nav nav_order\nlink " + Hub + "/shop/checkout\nswipe\nlink " + Hub + "/shop/checkout\nlink " + Hub + "/account\n"
                + "link " + Hub + "/shop/checkout\nlink " + Hub + "/account/orders\nlink " + Hub + "/shop/checkout\nlink " + Hub + "/q?applink=1\n"
                + "link " + Hub + "/q?applink=0\nlink https://else.example/\nlink " + Hub + "/shop/checkout\nnav nav_profile\nlink " + Hub + "/logout\n"
                + "nav menu_grave\nlink " + Portal + "/account\nnav nav_order\n");

            Assert.Contains(Order, steps[1]);
            Assert.Contains(checkout, steps[2]);
            // Odd steps 3, 5, 7 and 9 are the resets; even steps reload checkout.
            for (int i = 3; i <= 9; i += 2)
            {
                Assert.Contains(Order, steps[i]);
            }
            Assert.StartsWith("browser: " + Hub + "/q?applink=0\n", steps[10]);
            Assert.StartsWith("browser: https://else.example/\n", steps[11]);
            Assert.Contains(checkout, steps[17]);
        }

        [Fact]
        public void SignedInNewsRoutesLinks()
        {
            string news = "page news_view: " + Hub + "/news?apptype=android\n";
            // Same routing as the signed-out news tab, on the hub host and returning to
            // LoggedinActivity.
            var steps = SignedIn("nav nav_news\nlink " + Hub + "/x/account\nlink " + Hub + "/news/5\nback\nlink " + Hub + "/y?applink=1\nlink " + Hub + "/y?applink=0\n");

            Assert.Contains(news, steps[1]);
            Assert.Contains(news, steps[2]);
            Assert.Equal("started: NewsArticleActivity\nscreen: NewsArticleActivity\npage news_article_view: " + Hub + "/news/5?apptype=android\n", steps[3]);
            Assert.StartsWith("finished: NewsArticleActivity\nscreen: LoggedinActivity\n" + news, steps[4]);
            Assert.Contains(news, steps[5]);
            Assert.StartsWith("browser: " + Hub + "/y?applink=0\n", steps[6]);
        }

        [Fact]
        public void ProfileRoutesLinksAndLogsOut()
        {
            var data = Phone.NewData();
            // DataDir is a shared static setting. It is set here, and read back later, under the
            // same lock Phone.SignIn takes, so a test running in parallel cannot point the
            // settings at another folder in between.
            lock (typeof(Phone))
            {
                Android.App.ActivityThread.DataDir = data;
                Helpers.Settings.Username = "carol";
                Helpers.Settings.Password = "sing-along";
                Helpers.Settings.useBiometrics = "yes";
            }
            Phone.SignIn(data, Id);

            // Here /account/x stays on the profile page, unlike on the reports tab.
            var steps = Phone.Run(data, "nav nav_profile\nlink " + Hub + "/\nlink " + Hub + "/account\nlink " + Hub + "/account/x\nlink " + Hub + "/p?applink=1\n"
                + "link " + Hub + "/p?applink=0\nlink https://else.example/\nlink " + Hub + "/logout\n");

            for (int i = 1; i <= 5; i++)
            {
                Assert.StartsWith("screen: LoggedinActivity\n" + Profile, steps[i]);
            }
            Assert.StartsWith("browser: " + Hub + "/p?applink=0\n", steps[6]);
            Assert.StartsWith("browser: https://else.example/\n", steps[7]);
            // Logout starts MainActivity.
            Assert.StartsWith("started: MainActivity\n", steps[8]);
            lock (typeof(Phone))
            {
                Android.App.ActivityThread.DataDir = data;
                // Concatenating turns null into empty text, so this passes only if every one of
                // the four settings was cleared by the logout.
                Assert.Equal("", Helpers.Settings.UserID + Helpers.Settings.Username + Helpers.Settings.Password + Helpers.Settings.useBiometrics);
            }
            // A fresh launch lands on MainActivity, so the sign-out outlasts the process.
            Assert.Contains("screen: MainActivity\n", Phone.Run(data, "")[0]);
        }
    }
}
