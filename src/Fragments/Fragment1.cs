/*
 * Login tab. It reads a username and password from two text fields, posts them as JSON to the
 * server's api-login endpoint on a worker thread, and on success stores the returned user ID in
 * Settings and opens LoggedinActivity. A failure returns its message through an out parameter, and
 * Show_Dialog displays it. The other two buttons select another item in MainActivity's bottom
 * navigation or open ForgotActivity.
 */
using System;
using System.Net;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Views;
using Android.Net;

using TabsApp.Fragments;
using TabsApp.Helpers;


namespace TabsApp.Fragments
{
    public class Fragment1 : Android.Support.V4.App.Fragment
    {
        static readonly string TAG = "Frag1";

        TextView tvUsername;
        TextView tvPassword;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public static Fragment1 NewInstance()
        {
            return new Fragment1 { Arguments = new Bundle() };
        }

        /// <summary>
        /// Keeps the two text fields in fields so the click handler can read them later, and wires
        /// each button to its handler.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.Login_View, null);
            Button btLogin = view.FindViewById<Button>(Resource.Id.btLogin);
            btLogin.Click += new EventHandler(btLogin_Click);
            Button btRegister = view.FindViewById<Button>(Resource.Id.btRegister);
            btRegister.Click += new EventHandler(btRegister_Click);
            Button btForgot = view.FindViewById<Button>(Resource.Id.btForgot);
            btForgot.Click += new EventHandler(btForgot_Click);
            tvUsername = view.FindViewById<TextView>(Resource.Id.edit_text_Username);
            tvPassword = view.FindViewById<TextView>(Resource.Id.edit_text_Password);
            return view;
        }

        private async void btLogin_Click(object sender, EventArgs e)
        {
            string strError = "";
            // The texts are copied to locals here on the UI thread, because FnLogin runs on the
            // thread pool, where Android views must not be touched.
            string userName = tvUsername.Text, password = tvPassword.Text;
            // The request runs off the UI thread; the answer is handled back on it.
            if (await System.Threading.Tasks.Task.Run(() => FnLogin(userName, password, out strError)))
            {
                Console.WriteLine(@"You logged in!");
                StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(LoggedinActivity)));
            }
            else
            {
                // The returned task is not awaited. strError stays empty when the server answers
                // with a success status other than 200.
                Show_Dialog dlg = new Show_Dialog(base.Activity);
                dlg.ShowDialog("Error", strError);
            }
        }

        private void btRegister_Click(object sender, EventArgs e)
        {
            // Setting SelectedItemId selects that menu item as a tap would, so the navigation's
            // selection handler runs.
            MainActivity.bottomNavigation.SelectedItemId = Resource.Id.menu_grave;
        }

        private void btForgot_Click(object sender, System.EventArgs e)
        {
            StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(ForgotActivity)));
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslash added in front of a
        /// quote is not doubled again. For example, a"b becomes a\"b and a\b becomes a\\b.
        /// </summary>
        private static string JsonEscape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Blocking call. It returns true only when both fields are non-blank, the POST completes
        /// and the status is 200.
        /// </summary>
        public bool FnLogin(string userName, string password, out string strError)
        {
            strError = "";
            if (!(string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(password)))
            {
                // When the TRADEPORTAL_URL environment variable is set, it replaces the default
                // base address.
                string uri = (System.Environment.GetEnvironmentVariable("TRADEPORTAL_URL") ?? "https://www.tradeportal.example") + "/api-login";
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                    request.ContentType = "application/json";
                    request.Method = "POST";
                    string result;

                    using (var streamWriter = new System.IO.StreamWriter(request.GetRequestStream()))
                    {
                        string json = "{\"username\":\"" + JsonEscape(userName) + "\"," + "\"password\":\"" + JsonEscape(password) + "\"}";
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }

                    // GetResponse throws a WebException for error statuses such as 401 or 500, so
                    // those cases end in the catch below rather than in the status check.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                    using (var streamReader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        result = streamReader.ReadToEnd();
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Takes the 36 characters starting 9 past the first "UserId". Those 9 are
                        // the name's 6 letters plus the three characters ":" in a body such as
                        // {"UserId":"…"}.
                        Settings.UserID = result.Substring(result.IndexOf("UserId", StringComparison.Ordinal) + 9, 36);
                        // Clears these static saved states so that nothing saved before this login
                        // is restored from them.
                        MainActivity.reports_view_Bundle = null;
                        MainActivity.order_view_Bundle = null;
                        MainActivity.profile_view_Bundle = null;
                        return true;
                    }
                    else
                        return false;
                }
                catch (WebException webex)
                {
                    // A server error status and a transport failure such as no connection both
                    // produce the same message.
                    if (webex.Status.Equals(WebExceptionStatus.ProtocolError) && webex.Response != null)
                    {
                        strError = "Incorrect Username and Password";
                        return false;
                    }
                    else
                    {

                        strError = "Incorrect Username and Password";
                        return false;
                    }
                }
            }
            else
            {
                strError = "Username and Password Required";
                return false;
            }
        }
    }
}
