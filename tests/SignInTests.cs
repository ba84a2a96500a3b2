/*
 * Runs sign-in through the phone against a local portal server. Each test starts its own server on
 * a free loopback port, reading accounts from users.txt and writing its request log into a
 * StringWriter. Dispose stops the server. The tests check that a good pair signs in and stays
 * signed in, and that wrong, blank and unreachable cases show an error dialog.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace TabsApp.Tests
{
    public class SignInTests : IDisposable
    {
        readonly StringWriter log = new StringWriter();
        readonly HttpListener portal;
        readonly string url;

        public SignInTests()
        {
            int port = FreePort();
            portal = PortalServer.Portal.Start(port, Path.Combine(AppContext.BaseDirectory, "users.txt"), log);
            url = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            portal.Stop();
        }

        /// <summary>
        /// Binding to port 0 lets the system choose a free port. The port is read and then released
        /// for the portal to take.
        /// </summary>
        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void AGoodPairSignsInAndTheSignInStays()
        {
            var data = Phone.NewData();

            var steps = Phone.Run(data, "type edit_text_Username bob\ntype edit_text_Password builder42\nclick btLogin\n", url);

            // steps[3] is the click. The page shows the user id the portal returned.
            Assert.Contains("started: LoggedinActivity\nscreen: LoggedinActivity\npage reports_view: https://www.dealerhub.example/account/reports/mobile-reports?apptype=android&api-login=9c8d7e6f-5a4b-4c3d-8e2f-1a0b9c8d7e6f\n", steps[3]);
            lock (typeof(Phone))
            {
                Android.App.ActivityThread.DataDir = data;
                Assert.Equal("9c8d7e6f-5a4b-4c3d-8e2f-1a0b9c8d7e6f", Helpers.Settings.UserID);
            }
            // A new launch with the same data folder opens on the signed-in screen.
            Assert.Contains("screen: LoggedinActivity\n", Phone.Run(data, "")[0]);
        }

        [Fact]
        public void ErrorsShowTheirDialogAndKeepTheLoginTab()
        {
            var wrong = Phone.Run(Phone.NewData(), "type edit_text_Username bob\ntype edit_text_Password builder43\nclick btLogin\npress OK\n", url);
            Assert.StartsWith("dialog: Error | Incorrect Username and Password | OK\nscreen: MainActivity\n", wrong[3]);
            // After OK the login tab remains.
            Assert.StartsWith("screen: MainActivity\n", wrong[4]);

            string requests = log.ToString();
            var empty = Phone.Run(Phone.NewData(), "type edit_text_Username bob\ntype edit_text_Password  \nclick btLogin\n", url);
            Assert.StartsWith("dialog: Error | Username and Password Required | OK\n", empty[3]);
            // An unchanged request log shows that a blank password is rejected before anything is
            // sent to the portal.
            Assert.Equal(requests, log.ToString());

            portal.Stop();
            var down = Phone.Run(Phone.NewData(), "type edit_text_Username bob\ntype edit_text_Password builder42\nclick btLogin\n", url);
            // With the portal stopped, the failed request shows the same dialog as a wrong
            // password.
            Assert.StartsWith("dialog: Error | Incorrect Username and Password | OK\nscreen: MainActivity\n", down[3]);
        }
    }
}
