// Stands in for the OneSignal Unity SDK, legacy 2.x API (global namespace): the init builder, the in-focus display
// option, the permission state, the ids of this device and PostNotification. In memory: the device has a stable fake
// user id and push token, and every posted notification is recorded (so tests can see scheduled reminders), logged and
// answered with success and a new "id". No network.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OneSignalPush.MiniJSON;
using UnityEngine;

public class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);

    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    /// <summary>The fake OneSignal user (player) id of this device.</summary>
    public const string FakeUserId = "00000000-0000-4000-8000-0000000051a9";

    /// <summary>The fake push token of this device.</summary>
    public const string FakePushToken = "stand-in-push-token";

    private static readonly List<PostedNotification> posted = new List<PostedNotification>();

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; } = OSInFocusDisplayOption.InAppAlert;

    /// <summary>The notifications posted, in order (for tests).</summary>
    public static ReadOnlyCollection<PostedNotification> PostedNotifications
    {
        get { return posted.AsReadOnly(); }
    }

    /// <summary>Forgets the posted notifications (for tests).</summary>
    public static void ClearPostedNotifications()
    {
        posted.Clear();
    }

    public static UnityBuilder StartInit(string appID)
    {
        return new UnityBuilder(appID);
    }

    /// <summary>Pushes are allowed on this device.</summary>
    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        return new OSPermissionSubscriptionState
        {
            permissionStatus = new OSPermissionState { hasPrompted = true, status = OSNotificationPermission.Authorized }
        };
    }

    /// <summary>Clears the notifications shown on the device; there are none here.</summary>
    public static void ClearOneSignalNotifications()
    {
        Debug.Log("OneSignal: ClearOneSignalNotifications");
    }

    /// <summary>Answers at once with the device's fake user id and push token.</summary>
    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        inIdsAvailableDelegate?.Invoke(FakeUserId, FakePushToken);
    }

    /// <summary>Records the notification and answers success at once with its new "id".</summary>
    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess inOnPostNotificationSuccess,
        OnPostNotificationFailure inOnPostNotificationFailure)
    {
        var id = Guid.NewGuid().ToString();
        var notification = new PostedNotification(id, data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data));
        posted.Add(notification);
        Debug.Log("OneSignal: notification " + id + " posted: " + Json.Serialize(notification.Data));
        var response = new Dictionary<string, object> { { "id", id }, { "recipients", 1 } };
        inOnPostNotificationSuccess?.Invoke(response);
    }

    public class UnityBuilder
    {
        public string appID;
        public NotificationOpened notificationOpenedDelegate;

        internal UnityBuilder(string appID)
        {
            this.appID = appID;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit()
        {
            Debug.Log("OneSignal: initialized with app id " + appID + " (in memory; nothing is sent)");
        }
    }

    public class PostedNotification
    {
        public readonly string Id;
        public readonly Dictionary<string, object> Data;

        public PostedNotification(string id, Dictionary<string, object> data)
        {
            Id = id;
            Data = data;
        }
    }
}

/// <summary>What the handler of an opened notification receives; only used as a type.</summary>
public class OSNotificationOpenedResult
{
}

public class OSPermissionState
{
    public bool hasPrompted;
    public OSNotificationPermission status;
}

public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus;
}
