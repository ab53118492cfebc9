// Stand-in for the Omni helper service on localhost:8085: the signed-in user's name, the password
// encoded as the credential store keeps it (OmniAPI.DPAPI undoes it), and the treadmill's game mode.
using Newtonsoft.Json;

namespace StandIns
{
    public class OmniHelperService : StandInHttpServer
    {
        public const string Address = "http://localhost:8085";

        readonly string userName;
        readonly string password;
        /// <summary>The mode GET /gamemode reports; POST /gamemode replaces it with the JSON string of its body.</summary>
        public string gameMode;
        public int gameModePosts;

        /// <summary>A null password is a local-only profile: /userpassword answers an error that says so.</summary>
        public OmniHelperService(string userName, string password, string gameMode = "ForwardBackStrafe") : base(Address + "/")
        {
            this.userName = userName;
            this.password = password;
            this.gameMode = gameMode;
        }

        protected override (int, string, string) Handle(string method, string path, string authorization, string body)
        {
            switch (method + " " + path)
            {
                case "GET /username":
                    return (200, "OK", JsonConvert.SerializeObject(new { Data = userName }));
                case "GET /userpassword":
                    if (password == null) return (403, "local profile only", "");
                    return (200, "OK", JsonConvert.SerializeObject(new { Data = OmniAPI.DPAPI.Encrypt(password) }));
                case "GET /gamemode":
                    return (200, "OK", gameMode);
                case "POST /gamemode":
                    gameMode = JsonConvert.DeserializeObject<string>(body);
                    gameModePosts++;
                    return (200, "OK", body);
                default:
                    return (404, "Not Found", "");
            }
        }
    }
}
