/*
 * Home screen after login, where a bottom navigation bar chooses which of four fragments sharing
 * one frame is in front. On a first creation the fragments are added once under the tags 1 to 4.
 * After that they are only shown or hidden, so each keeps its view and state while another tab is
 * in front. After a recreation the fragment manager restores them, and FindFragmentByTag returns
 * those same instances. Back presses are ignored here.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.Content.PM;

using TabsApp.Fragments;
using TabsApp.Helpers;
using Android.Net;

using Android.Support.V4.App;
using Firebase.Iid;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Java.Lang.Reflect;
using Android.Support.Design.Internal;

namespace TabsApp
{
    /// <summary>
    /// With SingleTop, starting this activity while it is already on top reuses that instance.
    /// Several screens start it with a plain intent.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = false, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, Icon = "@drawable/ic_launcher", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoggedinActivity : AppCompatActivity
    {
        /// <summary>
        /// One field per tab. LoadFragment shows one of these and hides the other three.
        /// </summary>
        Frag_Loggedin_Reports myFragReports;
        Frag_Loggedin_Order myFragOrder;
        Frag_Loggedin_News myFragNews;
        Frag_Loggedin_Profile myFragProfile;
        BottomNavigationView bottomNavigation;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Loggedin_Activity);

            bottomNavigation = FindViewById<BottomNavigationView>(Resource.Id.bottomNavigation);
            bottomNavigation.SetShiftMode(false, false);
            bottomNavigation.NavigationItemSelected += BottomNavigation_NavigationItemSelected;

            // A recreated activity gets its tabs back from the fragment manager, under their tags.
            myFragReports = (Frag_Loggedin_Reports)SupportFragmentManager.FindFragmentByTag("1") ?? Frag_Loggedin_Reports.NewInstance();
            myFragOrder = (Frag_Loggedin_Order)SupportFragmentManager.FindFragmentByTag("2") ?? Frag_Loggedin_Order.NewInstance();
            myFragNews = (Frag_Loggedin_News)SupportFragmentManager.FindFragmentByTag("3") ?? Frag_Loggedin_News.NewInstance();
            myFragProfile = (Frag_Loggedin_Profile)SupportFragmentManager.FindFragmentByTag("4") ?? Frag_Loggedin_Profile.NewInstance();

            //Load all fragment first
            if (savedInstanceState == null)
            {
                // Added only when there is no saved state. After a recreation the manager has
                // already re-added the fragments, and adding an instance that is already added
                // throws.
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.LoggedinframeLayout, myFragReports, "1").Commit();
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.LoggedinframeLayout, myFragProfile, "4").Commit();
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.LoggedinframeLayout, myFragNews, "3").Commit();
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.LoggedinframeLayout, myFragOrder, "2").Commit();
            }

            // Brings the reports fragment to the front on every OnCreate.
            LoadFragment(Resource.Id.nav_reports);
        }

        /// <summary>
        /// Empty, with no base call, so the back button does nothing on this screen.
        /// </summary>
        public override void OnBackPressed()
        {

        }

        private void RemoveShiftMode(BottomNavigationView view)
        {
            BottomNavigationMenuView menuView = (BottomNavigationMenuView)view.GetChildAt(0);
            try
            {
                Field shiftingMode = menuView.Class.GetDeclaredField("mShiftingMode");
                shiftingMode.Accessible = true;
                shiftingMode.SetBoolean(menuView, false);
                shiftingMode.Accessible = false;
                for (int i = 0; i < menuView.ChildCount; i++)
                {
                    BottomNavigationItemView item = (BottomNavigationItemView)menuView.GetChildAt(i);
                    item.SetShiftingMode(false);
                    // set once again checked value, so view will be updated
                    item.SetChecked(item.ItemData.IsChecked);
                }
            }
            catch (Exception e) { }
        }

        private void BottomNavigation_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            LoadFragment(e.Item.ItemId);
        }

        /// <summary>
        /// Each case shows the chosen fragment and hides the other three, each change in its own
        /// committed transaction. An id not listed changes nothing. Commit is asynchronous, so the
        /// change appears when the fragment manager runs its pending transactions.
        /// </summary>
        private void LoadFragment(int id)
        {
            Android.Support.V4.App.Fragment fragment = null;
            switch (id)
            {
                case Resource.Id.nav_reports:
                    this.SupportFragmentManager.BeginTransaction().Show(myFragReports).Commit();
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragOrder).Commit();
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragNews).Commit();
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragProfile).Commit();
                    break;

                // For example, tapping nav_order runs this case and leaves only the order fragment
                // visible in the frame.
                case Resource.Id.nav_order:
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragReports).Commit();
                    this.SupportFragmentManager.BeginTransaction().Show(myFragOrder).Commit();
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragNews).Commit();
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragProfile).Commit();
                    break;

                case Resource.Id.nav_news:
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragReports).Commit();
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragOrder).Commit();
                    this.SupportFragmentManager.BeginTransaction().Show(myFragNews).Commit();
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragProfile).Commit();
                    break;

                case Resource.Id.nav_profile:
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragReports).Commit();
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragOrder).Commit();
                    this.SupportFragmentManager.BeginTransaction().Hide(myFragNews).Commit();
                    this.SupportFragmentManager.BeginTransaction().Show(myFragProfile).Commit();
                    break;
            }

            if (fragment == null)
                return;

            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.LoggedinframeLayout, fragment).Commit();
        }
    }
}
