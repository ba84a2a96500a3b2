// Stand-in for Google Play services (Android.Gms.Common) and Firebase (Firebase.Iid,
// Firebase.Messaging). Play services answer what the phone is told; the instance id token is made
// once for the phone and kept in its data folder; messages come from the phone's push.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Android.App;
using Android.Content;

namespace Android.Gms.Common
{
    public class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
        public const int ServiceInvalid = 9;
    }

    public class GoogleApiAvailability
    {
        static readonly string[] names =
        {
            "SUCCESS", "SERVICE_MISSING", "SERVICE_VERSION_UPDATE_REQUIRED", "SERVICE_DISABLED",
            "SIGN_IN_REQUIRED", "INVALID_ACCOUNT", "RESOLUTION_REQUIRED", "NETWORK_ERROR",
            "INTERNAL_ERROR", "SERVICE_INVALID", "DEVELOPER_ERROR", "LICENSE_CHECK_FAILED"
        };

        /// <summary>
        /// What the phone's Play services answer, set by its --play-services option.
        /// </summary>
        internal static int Answer;

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            return Answer;
        }

        public bool IsUserResolvableError(int errorCode)
        {
            return errorCode == ConnectionResult.ServiceMissing
                || errorCode == ConnectionResult.ServiceVersionUpdateRequired
                || errorCode == ConnectionResult.ServiceDisabled
                || errorCode == ConnectionResult.ServiceInvalid;
        }

        public string GetErrorString(int errorCode)
        {
            return errorCode >= 0 && errorCode < names.Length ? names[errorCode] : "UNKNOWN_ERROR_CODE(" + errorCode + ")";
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }

    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>
        /// Made on first use and kept in the phone's data folder, so it stays the same.
        /// </summary>
        public string Token
        {
            get
            {
                var file = Path.Combine(ActivityThread.DataDir, "instance_id_token");
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)).Replace('+', '-').Replace('/', '_'));
                }
                return File.ReadAllText(file);
            }
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage
    {
        readonly Notification notification;

        internal RemoteMessage(Notification notification, IDictionary<string, string> data)
        {
            this.notification = notification;
            Data = data;
        }

        public IDictionary<string, string> Data { get; }

        /// <summary>
        /// Null for a message that has only data.
        /// </summary>
        public Notification GetNotification()
        {
            return notification;
        }

        public class Notification
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }
            public string Body { get; }
        }
    }
}
