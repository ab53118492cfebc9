// Device stand-in for the Omni treadmill SDK: the namespaces src/ names, OmniMovementComponent with
// a host call that takes steps, and OmniAPI.DPAPI standing in for the Windows credential store.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Omni { internal static class NamespaceMarker { } }
namespace omniCommon { internal static class NamespaceMarker { } }
namespace OmniCore { internal static class NamespaceMarker { } }
namespace OmniCore.AppStatus { internal static class NamespaceMarker { } }

namespace OmniAPI
{
    public static class DPAPI
    {
        /// <summary>Undoes the Omni helper stand-in's encoding (Base64 of the UTF-8 text); the entropy is not used here.</summary>
        public static string Decrypt(string cipherText, string entropy, out string description)
        {
            description = "Omni helper stand-in";
            return Encoding.UTF8.GetString(Convert.FromBase64String(cipherText));
        }

        /// <summary>The helper stand-in's encoding, undone by Decrypt.</summary>
        public static string Encrypt(string plainText) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText)); }
    }
}

/// <summary>The treadmill's movement component on the player: step count and coupling.</summary>
public class OmniMovementComponent : MonoBehaviour
{
    public int currentStepCount;
    public float couplingPercentage = 1f;
    bool stepCounterInitialized;

    /// <summary>Host call: takes steps, handing the count to the scene's Main_GameController as the SDK does in the game.</summary>
    public void TakeSteps(int steps)
    {
        MonoBehaviour controller = FindObjectsOfType<MonoBehaviour>().FirstOrDefault(m => m.GetType().Name == "Main_GameController");
        if (controller != null && !stepCounterInitialized)
        {
            stepCounterInitialized = true;
            Send(controller, "InitializeStepCounter");
        }
        for (int i = 0; i < steps; i++)
        {
            currentStepCount++;
            if (controller != null) Send(controller, "IncrementRoundStepsTaken");
        }
    }

    void Send(MonoBehaviour controller, string method)
    {
        controller.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public)
                  .Invoke(controller, new object[] { gameObject, currentStepCount });
    }
}
