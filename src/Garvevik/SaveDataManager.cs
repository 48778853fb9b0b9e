using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Garvevik
{
    /// <summary>
    /// The account values kept beside the progress, and the write of all of it to disk.
    /// </summary>
    public static class SaveDataManager
    {
        public static ObscuredString user_id
        {
            get { return PlayerPrefs.GetString("user_id", string.Empty); }
            set { PlayerPrefs.SetString("user_id", value); }
        }

        /// <summary>Made on first use and kept.</summary>
        public static string uuid
        {
            get
            {
                if (!PlayerPrefs.HasKey("uuid"))
                {
                    PlayerPrefs.SetString("uuid", System.Guid.NewGuid().ToString());
                    Save();
                }
                return PlayerPrefs.GetString("uuid");
            }
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
