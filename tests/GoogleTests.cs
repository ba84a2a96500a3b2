/*
 * Drives the phone program through Phone with scripted input lines and checks what it prints for
 * the Play services check at start-up, for push messages and the notifications they leave, and for
 * the refreshed token. The tests index the output of Phone.Run by step, with 0 for start-up and
 * one more for each input line.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace TabsApp.Tests
{
    public class GoogleTests
    {
        /// <summary>
        /// Pushes an article link, taps its notification and then goes back, which takes three
        /// steps.
        /// </summary>
        const string Article = "push News|A new article|url=https://www.tradeportal.example/news/7\nnotification\nback\n";
        /// <summary>
        /// A link to another host, so tapping its notification must not open an article.
        /// </summary>
        const string Elsewhere = "push Hi|There|url=https://elsewhere.example/x\nnotification\n";

        [Fact]
        public void PlayServicesAnswersDecideTheMainScreen()
        {
            Assert.DoesNotContain("dialog:", Phone.Run(Phone.NewData(), "")[0]);

            var resolvable = Phone.Run(Phone.NewData(), "", null, "--play-services", "2")[0];
            Assert.Contains("dialog: Google Play Error | SERVICE_VERSION_UPDATE_REQUIRED | OK\n", resolvable);
            // With answer 2 the dialog is shown but MainActivity is not finished, so it stays on
            // screen; with answer 8 it finishes and the phone is back home.
            Assert.DoesNotContain("finished: MainActivity", resolvable);
            Assert.Contains("screen: MainActivity\n", resolvable);

            var unsupported = Phone.Run(Phone.NewData(), "", null, "--play-services", "8")[0];
            Assert.Contains("dialog: Notificatiion Error | This device is not supported. | OK\nfinished: MainActivity\n", unsupported);
            Assert.EndsWith("screen: home\n", unsupported);
        }

        [Fact]
        public void APushOpensItsArticleAndBackRoutesSignedOut()
        {
            var steps = Phone.Run(Phone.NewData(), "push Old|Gone\n" + Article + Elsewhere + "notification\npush ||url=https://www.tradeportal.example/news/8\nnotification\n");

            Assert.StartsWith("notification 0: News | A new article\n", steps[2]);
            Assert.Contains("started: NewsArticleActivity\nscreen: NewsArticleActivity\npage news_article_view: https://www.tradeportal.example/news/7?apptype=android\n", steps[3]);
            Assert.StartsWith("started: MainActivity\nscreen: MainActivity\n", steps[4]);
            Assert.DoesNotContain("NewsArticleActivity", steps[6]);
            Assert.Contains("finished: SplashActivity\nstarted: MainActivity\n", steps[6]);
            // After the tap no notification is left, so this extra tap is the user's miss and not
            // a crash.
            Assert.StartsWith("not on screen: notification\n", steps[7]);
            // A push with an empty title and body but a url still posts a notification, with both
            // parts empty.
            Assert.StartsWith("notification 0:  | \n", steps[8]);
            Assert.Contains("page news_article_view: https://www.tradeportal.example/news/8?apptype=android\n", steps[9]);
        }

        [Fact]
        public void APushOpensItsArticleAndBackRoutesSignedIn()
        {
            var data = Phone.NewData();
            Phone.SignIn(data, "3f2b8c1e-6d4a-4e7b-9a5c-1b2d3e4f5a6b");

            var steps = Phone.Run(data, Article + Elsewhere);

            Assert.Contains("page news_article_view: https://www.tradeportal.example/news/7?apptype=android\n", steps[2]);
            Assert.StartsWith("started: LoggedinActivity\n", steps[3]);
            Assert.Contains("finished: SplashActivity\nstarted: LoggedinActivity\n", steps[5]);
        }

        [Fact]
        public void TheTokenIsLoggedAndKept()
        {
            var data = Phone.NewData();

            var first = Phone.Run(data, "token\n")[1];
            var again = Phone.Run(data, "token\n")[1];

            Assert.Matches("^D/MyFirebaseIIDService: Refreshed token: [A-Za-z0-9_-]{32}\n", first);
            // The first output line, which holds the token, is the same in two runs on one data
            // directory, so the token is kept there.
            Assert.Equal(Regex.Match(first, ".*\n").Value, Regex.Match(again, ".*\n").Value);
        }
    }
}
