// Stand-in for the Android support libraries that TabsApp links: Android.Support.V4.App
// (fragments), V7.App (AppCompatActivity), V4.Widget (SwipeRefreshLayout) and the design library's
// BottomNavigationView with its internal menu views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Internal;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class Fragment
    {
        public Bundle Arguments { get; set; }
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        internal Android.Views.View View { get; set; }
        internal int ContainerId;
        internal string Tag;

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public void StartActivity(Intent intent)
        {
            Activity.StartActivity(intent);
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager { get; }

        internal override void PerformResume()
        {
            base.PerformResume();
            SupportFragmentManager.Added.ForEach(f => f.OnResume());
        }

        internal override void PerformPause()
        {
            base.PerformPause();
            SupportFragmentManager.Added.ForEach(f => f.OnPause());
        }
    }

    public class FragmentManager
    {
        internal readonly FragmentActivity Activity;
        internal readonly List<Fragment> Added = new List<Fragment>();

        internal FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        /// <summary>
        /// The added fragment with the tag, or null; an activity here is never recreated, so only
        /// fragments that it added itself are found.
        /// </summary>
        public Fragment FindFragmentByTag(string tag)
        {
            return Added.FirstOrDefault(f => f.Tag == tag);
        }

        /// <summary>
        /// Transactions here are never added to the back stack, so there is nothing to pop.
        /// </summary>
        public void PopBackStack()
        {
        }
    }

    /// <summary>
    /// Runs its steps in order when committed.
    /// </summary>
    public class FragmentTransaction
    {
        readonly FragmentManager manager;
        readonly List<Action> steps = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            steps.Add(() => Attach(containerViewId, fragment));
            fragment.Tag = tag;
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            steps.Add(() =>
            {
                foreach (var old in manager.Added.Where(f => f.ContainerId == containerViewId).ToList())
                {
                    // An old fragment is dropped here without OnPause; Android pauses, stops and
                    // destroys a fragment that a replace removes.
                    manager.Added.Remove(old);
                    Container(containerViewId).RemoveView(old.View);
                }
                Attach(containerViewId, fragment);
            });
            return this;
        }

        public FragmentTransaction Show(Fragment fragment)
        {
            steps.Add(() => fragment.View.Visibility = ViewStates.Visible);
            return this;
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            steps.Add(() => fragment.View.Visibility = ViewStates.Gone);
            return this;
        }

        public int Commit()
        {
            // Runs the steps at once and returns 0; Android runs a commit later on the main thread
            // and returns a negative number when the transaction is not on the back stack.
            steps.ForEach(s => s());
            return 0;
        }

        ViewGroup Container(int id)
        {
            return manager.Activity.FindViewById<ViewGroup>(id);
        }

        void Attach(int containerViewId, Fragment fragment)
        {
            var container = Container(containerViewId);
            fragment.Activity = manager.Activity;
            fragment.ContainerId = containerViewId;
            // Only OnCreate, OnCreateView and, for a resumed activity, OnResume are called here;
            // Android also calls OnAttach, OnActivityCreated and OnStart along the way.
            fragment.OnCreate(null);
            fragment.View = fragment.OnCreateView(manager.Activity.LayoutInflater, container, null);
            if (fragment.View != null)
            {
                container.AddView(fragment.View);
            }
            manager.Added.Add(fragment);
            if (manager.Activity.Resumed)
            {
                fragment.OnResume();
            }
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        /// <summary>
        /// The user pulls the page down.
        /// </summary>
        internal void Pull()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Android.Support.Design.Widget
{
    /// <summary>
    /// Its child 0 is the menu view, with an item view for each item of the menu file that
    /// app:menu names; the first item starts checked.
    /// </summary>
    public class BottomNavigationView : FrameLayout
    {
        readonly BottomNavigationMenuView menuView;

        public BottomNavigationView(Context context) : base(context)
        {
            menuView = new BottomNavigationMenuView(context);
            AddView(menuView);
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        /// <summary>
        /// Setting an id that no item has changes nothing; otherwise the item is checked and
        /// NavigationItemSelected raised, as a tap on it does.
        /// </summary>
        public int SelectedItemId
        {
            set
            {
                var item = menuView.Items.FirstOrDefault(i => i.ItemId == value);
                if (item == null)
                {
                    return;
                }
                menuView.Items.ForEach(i => i.IsChecked = i == item);
                menuView.UpdateMenuView();
                NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(item));
            }
        }

        internal override void Inflated(XElement element)
        {
            var menu = element.Attributes().First(a => a.Name.LocalName == "menu");
            var items = ResourceTable.Load("menu", ResourceTable.NameOf(menu.Value)).Elements()
                .Select(e => new MenuItem(ResourceTable.Id(ResourceTable.NameOf(e.Attributes().First(a => a.Name.LocalName == "id").Value))))
                .ToList();
            items[0].IsChecked = true;
            menuView.Build(items);
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }
    }
}

namespace Android.Support.Design.Internal
{
    internal class MenuItem : IMenuItem
    {
        public MenuItem(int itemId)
        {
            ItemId = itemId;
        }

        public int ItemId { get; }
        public bool IsChecked { get; set; }
    }

    public class BottomNavigationMenuView : ViewGroup
    {
        bool mShiftingMode;
        internal List<MenuItem> Items = new List<MenuItem>();

        public BottomNavigationMenuView(Context context) : base(context)
        {
        }

        internal bool ShiftingMode => mShiftingMode;

        /// <summary>
        /// A bar of more than three items shifts.
        /// </summary>
        internal void Build(List<MenuItem> items)
        {
            Items = items;
            mShiftingMode = items.Count > 3;
            foreach (var item in items)
            {
                // Item views are not given the bar's shifting mode here; Android's menu view sets
                // that mode on each item view it builds.
                AddView(new BottomNavigationItemView(Context) { ItemData = item });
            }
            UpdateMenuView();
        }

        public void UpdateMenuView()
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var item = (BottomNavigationItemView)GetChildAt(i);
                item.SetChecked(item.ItemData.IsChecked);
            }
        }
    }

    public class BottomNavigationItemView : FrameLayout
    {
        bool shifting;
        bool isChecked;

        public BottomNavigationItemView(Context context) : base(context)
        {
        }

        public IMenuItem ItemData { get; internal set; }

        public void SetShiftingMode(bool enabled)
        {
            shifting = enabled;
        }

        public void SetChecked(bool isChecked)
        {
            this.isChecked = isChecked;
        }
    }
}
