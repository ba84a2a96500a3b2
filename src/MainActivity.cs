/*
 * Hosts three tab fragments in one container and switches between them from a bottom navigation
 * bar by showing one and hiding the other two. On a fresh start it adds all three under the tags
 * "1", "3" and "2", and on recreation it finds them again by those tags. It then shows the home
 * tab and checks Google Play services, showing a dialog when they are unavailable. Static fields
 * expose the bar, the fragments, a toast and several bundles to other code.
 */
using Android.App;
using Android.Widget;
using Android.OS;

using Android.Content.PM;
using Android.Support.V7.App;
using Android.Support.Design.Widget;
using Android.Support.V7;
using Android.Views;
using Android.Support.V4.App;

using TabsApp.Fragments;
using TabsApp.Helpers;

using Android.Util;
using Android.Gms.Common;
using Android.Runtime;

namespace TabsApp
{
    /// <summary>
    /// With SingleTop, launching the activity while it is already on top reuses that instance. The
    /// screen is locked to portrait, and the activity is not the launcher entry.
    /// </summary>
    [Activity(Label = "@string/app_name", LaunchMode = LaunchMode.SingleTop, Icon = "@drawable/ic_launcher", MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : AppCompatActivity
    {
        /// <summary>
        /// Reassigned in every OnCreate, so it refers to the bar of the latest instance.
        /// </summary>
        public static BottomNavigationView bottomNavigation;



        #region [Yung mga one-time use lang na bundles]
        const string TAG = "MainActivity";

        public static Bundle news_view_Bundle;
        public static Bundle register_view_Bundle;
        public static Bundle reports_view_Bundle;
        public static Bundle order_view_Bundle;

        public static Bundle profile_view_Bundle;
        public static Bundle forgot_view_Bundle;
        #endregion
        
        /// <summary>
        /// Created once, when the class is first used, with the application context rather than an
        /// activity.
        /// </summary>
        public static Android.Widget.Toast toast = Android.Widget.Toast.MakeText(Android.App.Application.Context, "Loading Data...", ToastLength.Long);
        /// <summary>
        /// LoadFragment relies on these fragments being assigned in OnCreate before it runs.
        /// </summary>
        public static Fragment1 myFrag1;
        public static Fragment2 myFrag2;
        public static Fragment3 myFrag3;

        protected override void OnCreate(Bundle savedInstanceState)
        {


            base.OnCreate(savedInstanceState);
            // Set our view from the "main" layout resource
         
            SetContentView(Resource.Layout.Main);

            
            bottomNavigation = FindViewById<BottomNavigationView>(Resource.Id.BtmNavBar);
            bottomNavigation.NavigationItemSelected += BottomNavigation_NavigationItemSelected;

            // A recreated activity gets its tabs back from the fragment manager, under their tags.
            myFrag1 = (Fragment1)SupportFragmentManager.FindFragmentByTag("1") ?? Fragment1.NewInstance();
            myFrag2 = (Fragment2)SupportFragmentManager.FindFragmentByTag("2") ?? Fragment2.NewInstance();
            myFrag3 = (Fragment3)SupportFragmentManager.FindFragmentByTag("3") ?? Fragment3.NewInstance();


            // Fragments are added only on a fresh start. After recreation the fragment manager
            // restores them, so adding them again would put duplicates in the container.
            if (savedInstanceState == null)
            {
                // All three stay added to the same container, and LoadFragment controls which one
                // is visible. Each add is its own committed transaction.
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.fragmentContainer, myFrag1, "1").Commit();
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.fragmentContainer, myFrag3, "3").Commit();
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.fragmentContainer, myFrag2, "2").Commit();
            }


            // Manually displaying the first fragment - one time only
            LoadFragment(Resource.Id.menu_home);

            // The result is not used here, because the method shows its own dialog.
            IsPlayServicesAvailable();

        }

   

        void BottomNavigation_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            LoadFragment(e.Item.ItemId);
  
        }

        /// <summary>
        /// Showing and hiding keeps every fragment alive with its views. For example, menu_grave
        /// hides fragments 1 and 3 and shows fragment 2. An id that matches no case changes
        /// nothing.
        /// </summary>
        public void LoadFragment(int id)
        {
            switch (id)
            {
                case Resource.Id.menu_home:
                    SupportFragmentManager.BeginTransaction().Show(myFrag1).Commit();
                    SupportFragmentManager.BeginTransaction().Hide(myFrag2).Commit();
                    SupportFragmentManager.BeginTransaction().Hide(myFrag3).Commit();

                    return;
                case Resource.Id.menu_grave:
                    SupportFragmentManager.BeginTransaction().Hide(myFrag1).Commit();
                    SupportFragmentManager.BeginTransaction().Show(myFrag2).Commit();
                    SupportFragmentManager.BeginTransaction().Hide(myFrag3).Commit();
                    return;
                case Resource.Id.menu_profile:
                    SupportFragmentManager.BeginTransaction().Hide(myFrag1).Commit();
                    SupportFragmentManager.BeginTransaction().Hide(myFrag2).Commit();
                    SupportFragmentManager.BeginTransaction().Show(myFrag3).Commit();
                    return;
            }

        }
   
        public override void OnBackPressed()
        {
            // Back only pops the fragment back stack, and base.OnBackPressed is not called.
            SupportFragmentManager.PopBackStack();
        }


        /// <summary>
        /// Returns true only when the result is Success. Otherwise it returns false after showing
        /// either the service's error text, when the user can resolve the error, or a fixed
        /// message, in which case the activity is also finished.
        /// </summary>
        public System.Boolean IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            // The helper is created on every call but is used only on failure.
            Show_Dialog dial = new Show_Dialog(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    dial.ShowDialog("Google Play Error", GoogleApiAvailability.Instance.GetErrorString(resultCode), false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE, Show_Dialog.MessageResult.NONE, Android.Resource.Attribute.AlertDialogIcon);
                }
                else
                {

                    dial.ShowDialog("Notificatiion Error", "This device is not supported.", false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE, Show_Dialog.MessageResult.NONE, Android.Resource.Attribute.AlertDialogIcon);
                    Finish();
                }
                return false;
            }
            return true;
        }

    }
}
