/*
 * Firebase push messaging services. One logs each refreshed instance-ID token and passes it on,
 * and the other turns each received message into a system notification. Tapping that notification
 * opens SplashActivity with the message's data pairs as intent extras, and a url key there can
 * lead to a news article.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Util;
using Firebase.Iid;
using Firebase.Messaging;

namespace TabsApp
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";
        // Called when Firebase issues a new token for this install.
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);
            SendRegistrationToServer(refreshedToken);
        }
        void SendRegistrationToServer(string token)
        {
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";
        public override void OnMessageReceived(RemoteMessage message)
        {
            // Data-only messages have no notification part, so GetNotification() gives null and
            // the notification is shown without a title or text.
            SendNotification(message.GetNotification()?.Body,message.GetNotification()?.Title,message.Data);
        }
        void SendNotification(string messageBody,string messageTitle, IDictionary<string,string> NotificationInfo)
        {
            // Combines ClearTop with the data entries added as string extras, and SplashActivity
            // reads the "url" key from these.
            var intent = new Intent(this, typeof(SplashActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            foreach (var key in NotificationInfo.Keys)
            {
                intent.PutExtra(key, NotificationInfo[key]);
            }
            // OneShot means the pending intent can be sent only once.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

            var notificationBuilder = new Notification.Builder(this)
                .SetSmallIcon(Resource.Drawable.ic_alert_icon)
                .SetContentTitle(messageTitle)
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(this);

            // Notification id 0 is reused for every message, so a new notification replaces the
            // one still showing instead of adding another.
            notificationManager.Notify(0, notificationBuilder.Build());
            
        }
    }
}
