// Stand-in for part of the Unity engine: AndroidJavaClass / AndroidJavaObject, here playing the
// Android device the game is built for. UnityPlayer's currentActivity is the device: billing
// (BuyProduct) and push registration (registerGCM) answer through UnitySendMessage-style calls.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // The device's settings for tests.
    public static class AndroidDevice
    {
        // Whether the billing stand-in answers a purchase as paid.
        public static bool PurchasePaid { get; set; }
    }

    public class AndroidJavaObject : IDisposable
    {
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)(object)new AndroidJavaObject();
        }

        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "BuyProduct":
                    if (!AndroidDevice.PurchasePaid)
                    {
                        PlayerLoop.SendNative("PurchaseManager", "PurchaseFailCallback", "");
                        break;
                    }
                    string receipt = JsonSerializer.Serialize(new { productId = args[0], orderId = "GPA." + Guid.NewGuid().ToString("N"), purchaser = args[1] });
                    string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(receipt)));
                    PlayerLoop.SendNative("PurchaseManager", "GMSecurityVerify", signature + "|" + receipt);
                    PlayerLoop.SendNative("PurchaseManager", "PurchaseSuccessCallback", receipt);
                    break;
                case "registerGCM":
                    PlayerLoop.SendNative("PushManager", "OnPushTokenLoaded", "device-push-token");
                    break;
                default:
                    Debug.Log("Android " + methodName);
                    break;
            }
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
