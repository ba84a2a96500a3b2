/*
 * Uses Java reflection to switch the shifting layout of a BottomNavigationView's menu on or off,
 * then sets each item's own shifting mode and refreshes the menu.
 */
using System;
using Android.Support.Design.Widget;
using Android.Support.Design.Internal;
using Android.Views;
using Android.Runtime;


namespace TabsApp
{
    public static class BottomNavigationViewUtils
    {
        public static void SetShiftMode(
             this BottomNavigationView bottomNavigationView,
             Boolean enableShiftMode, Boolean enableItemShiftMode)
        {
            try
            {

                // The menu view is expected as the first child. If another view is there, the cast
                // gives null and the method returns without changing anything.
                BottomNavigationMenuView menuView = bottomNavigationView.GetChildAt(0)
                        as BottomNavigationMenuView;
                if (menuView == null)
                {

                    return;
                }


                // The field is looked up on the runtime class of menuView. Any exception here or
                // later, including a missing field, is caught below, and the remaining steps are
                // skipped.
                var shiftingModeField = menuView.Class.
                        GetDeclaredField("mShiftingMode");

                // Access is opened only for the write and closed again right after it.
                shiftingModeField.Accessible = true;
                shiftingModeField.SetBoolean(menuView, enableShiftMode);
                shiftingModeField.Accessible = false;
                shiftingModeField.Dispose();

                for (int i = 0; i < menuView.ChildCount; i++)
                {
                    BottomNavigationItemView item = menuView.GetChildAt(i) as
                            BottomNavigationItemView;


                    if (item != null)
                    {
                        item.SetShiftingMode(enableItemShiftMode);
                        // The checked state is set again from the menu item's data after its mode
                        // changes.
                        item.SetChecked(item.ItemData.IsChecked);
                    }
                }
                // Rebuilds the item views from the menu once the field and items have changed.
                menuView.UpdateMenuView();

            }
            catch (System.Exception)
            {

            }
        }
    }
}
