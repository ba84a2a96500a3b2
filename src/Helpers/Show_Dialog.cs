/*
 * Wraps an Android AlertDialog so callers get a Task that completes with the MessageResult of the
 * button that was pressed.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace TabsApp.Helpers
{
    public class Show_Dialog
    {
        /// <summary>
        /// Values also serve as button labels, since ToString gives the text, so OK shows as "OK".
        /// NONE means no button.
        /// </summary>
        public enum MessageResult
        {
            NONE,
            OK,
            CANCEL,
            ABORT,
            RETRY,
            IGNORE,
            VIEW,
            NO
        };

        Activity mcontext;
        public Show_Dialog(Activity activity)
        {
            mcontext = activity;
        }

        /// <summary>
        /// Each button's click sets the task result to that button's value. A button given NONE
        /// gets an empty label, and AlertDialog does not show it. The dialog is shown before this
        /// returns, and the task stays pending until a click. Callers may await it or ignore it.
        /// </summary>
        public Task<MessageResult> ShowDialog(string Title, string Message, bool SetCancelable = false, bool SetInverseBackgroundForced = false, MessageResult PositiveButton = MessageResult.OK, MessageResult NegativeButton = MessageResult.NONE, MessageResult NeutralButton = MessageResult.NONE, int IconAttribute = Android.Resource.Attribute.AlertDialogIcon)
        {
            var tcs = new TaskCompletionSource<MessageResult>();
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(mcontext);
            builder.SetIconAttribute(IconAttribute);
            builder.SetTitle(Title);
            builder.SetMessage(Message);
            builder.SetCancelable(SetCancelable);
            builder.SetPositiveButton(PositiveButton != MessageResult.NONE ? PositiveButton.ToString() : string.Empty, (senderAlert, args) =>
            {
                tcs.SetResult(PositiveButton);
                return;
            });

            builder.SetNegativeButton(NegativeButton != MessageResult.NONE ? NegativeButton.ToString() : string.Empty, (senderAlert, args) =>
            {
                tcs.SetResult(NegativeButton);
                return;
            });

            builder.SetNeutralButton(NeutralButton != MessageResult.NONE ? NeutralButton.ToString() : string.Empty, (senderAlert, args) =>
            {
                tcs.SetResult(NeutralButton);
                return;
            });

            builder.Show();
            return tcs.Task;
        }
    }
}
