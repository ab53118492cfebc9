/*
 * Tests the game's HTTP calls to the treadmill helper service against an in-process
 * OmniHelperService, which records each request, counts game-mode posts and answers with its
 * stored mode. One test starts a force-coupled player twice to check that a POST goes out only
 * when the helper reports a different mode. The other runs the coroutine GET and POST helpers on a
 * MonoBehaviour and reads the shared last response, including an error text.
 */
using StandIns;
using UnityEngine;
using Xunit;

public class OmniHelperTests : EngineTest
{
    static void StartForceCoupledMode()
    {
        Player_ForceCoupledMode force = Make<Player_ForceCoupledMode>("Player");
        force.gameObject.AddComponent<OmniMovementComponent>();
    }

    [Fact]
    public void ForceCoupledModePostsForwardBackStrafeOnlyWhenTheTreadmillIsInAnotherMode()
    {
        using (var helper = new OmniHelperService("Ada", "secret", "Keyboard"))
        {
            StartForceCoupledMode();
            RunUntil(() => helper.gameModePosts == 1);
            Assert.Equal("ForwardBackStrafe", helper.gameMode);

            // The helper outlives the reset and still holds "ForwardBackStrafe" from the first
            // post, so the second start finds the treadmill already in that mode.
            EngineHost.Reset();
            StartForceCoupledMode();
            // Waiting for the second GET and then half a second more gives a late POST time to
            // arrive before the count is checked to still be one.
            RunUntil(() => helper.requests.FindAll(r => r == "GET /gamemode").Count == 2);
            EngineHost.Run(0.5f);
            Assert.Equal(1, helper.gameModePosts);
        }
    }

    /// <summary>The shared response; GetServerResponse throws until a first request has completed.</summary>
    static string Response()
    {
        try { return WWW_Coroutine_HTTP.GetServerResponse(); }
        catch (System.ArgumentNullException) { return ""; }
    }

    [Fact]
    public void CoroutineHttpLeavesTheServersAnswerOrItsError()
    {
        MonoBehaviour runner = Make<Player_DataLevelCompletionTimer>("Runner");
        using (var helper = new OmniHelperService("Ada", "secret", "Keyboard"))
        {
            runner.StartCoroutine(WWW_Coroutine_HTTP.CoroutinePostRequest(OmniHelperService.Address + "/gamemode", (object)"Decoupled"));
            // The POST leaves the quoted JSON string as the shared response, while the GET below
            // leaves the bare mode.
            RunUntil(() => Response() == "\"Decoupled\"");
            Assert.Equal(1, helper.gameModePosts);

            // Setting the mode directly gives the GET a known value to return.
            helper.gameMode = "Decoupled";
            runner.StartCoroutine(WWW_Coroutine_HTTP.CoroutineGetRequest<string>(OmniHelperService.Address + "/gamemode", null));
            RunUntil(() => Response() == "Decoupled");

            // An unknown path leaves an error text starting with "Server Error: 404" in place of a
            // body.
            runner.StartCoroutine(WWW_Coroutine_HTTP.CoroutineGetRequest<string>(OmniHelperService.Address + "/missing", null));
            RunUntil(() => Response().StartsWith("Server Error: 404"));
        }
    }
}
