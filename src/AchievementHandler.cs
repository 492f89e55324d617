/*
 * Reports game achievements to Google Play Games through Unity's Social API and records each
 * confirmed one in a persistent flag array. The component keeps one shared instance, activates the
 * Play Games platform and signs the user in when it starts. Gameplay code calls the Check methods
 * after relevant events. Each check reads counters from PlayerPreferences.pp, skips any
 * achievement whose flag is already true, and calls Social.ReportProgress when a threshold is met.
 * The static callbacks set the matching flag and save only when the report succeeds, so an
 * achievement whose report fails is sent again on a later check.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Linq;

public class AchievementHandler : MonoBehaviour
{

    //pass number of rewards collected, and each location defeated data
    public static AchievementHandler ah;
    /// <summary>
    /// Each achN callback is passed to Social.ReportProgress and receives whether the report
    /// succeeded. On success it sets achievements[N] and saves, so N must be a valid index in that
    /// array; with ach60 the array needs at least 61 entries. On failure nothing changes, and the
    /// guard in the calling check lets the report be retried.
    /// </summary>
    static System.Action<bool> ach1 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[1] = true;
            // Saving right after setting the flag keeps a confirmed achievement from being
            // reported again after a restart.
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach2 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[2] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach3 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[3] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach4 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[4] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach5 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[5] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach6 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[6] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach7 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[7] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach8 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[8] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach9 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[9] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach10 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[10] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach11 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[11] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach12 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[12] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach13 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[13] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach14 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[14] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach15 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[15] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach16 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[16] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach17 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[17] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach18 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[18] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach19 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[19] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach20 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[20] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach21 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[21] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach22 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[22] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach23 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[23] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach24 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[24] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach25 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[25] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach26 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[26] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach27 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[27] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach28 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[28] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach29 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[29] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach30 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[30] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach31 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[31] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach32 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[32] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach33 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[33] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach34 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[34] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach35 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[35] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach36 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[36] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach37 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[37] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach38 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[38] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach39 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[39] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach40 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[40] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach41 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[41] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach42 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[42] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach43 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[43] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach44 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[44] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach45 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[45] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach46 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[46] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach47 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[47] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach48 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[48] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach49 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[49] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach50 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[50] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach51 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[51] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach52 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[52] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach53 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[53] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach54 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[54] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach55 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[55] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach56 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[56] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach57 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[57] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach58 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[58] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach59 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[59] = true;
            PlayerPreferences.pp.SaveData();
          }
    };
    static System.Action<bool> ach60 = (bool success) =>
    {
        if (success)
          {
            PlayerPreferences.pp.achievements[60] = true;
            PlayerPreferences.pp.SaveData();
          }
    };

    /// <summary>
    /// Uses the indexed Where overload. i is the position in locationData, so only entries 0 to 7
    /// can count, and only when they are unlocked.
    /// </summary>
    static System.Func<LocationData, int, bool> unlockedAmongFirstEight = delegate (LocationData x, int i) { return i < 8 && x.locationUnlocked; };
    static System.Func<LocationData, bool> isUnlocked = delegate (LocationData x) { return x.locationUnlocked; };
    /// <summary>
    /// Marks an enemy slot as beaten at least once. A count of 0 or below does not pass.
    /// </summary>
    static System.Func<int, bool> hasKill = delegate (int x) { return x > 0; };
    /// <summary>
    /// Smallest kill count within one location's enemyDefeated array. Enumerable.Min throws on an
    /// empty sequence, so every location needs at least one slot.
    /// </summary>
    static System.Func<LocationData, int> fewestKills = delegate (LocationData x) { return x.enemyDefeated.Min(); };
    /// <summary>
    /// Keeps the first handler and marks it to persist across scene loads. A later handler meets a
    /// non-null ah and is destroyed, so ah keeps pointing at the first one.
    /// </summary>
    void Awake()
    {
        if (ah == null)
        {
            ah = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this);
        }


    }
    /// <summary>
    /// Builds a default Play Games configuration, initializes and activates the platform, then
    /// signs in. After Activate, Social calls in this class go to Play Games, so this must run
    /// before any check reports progress.
    /// </summary>
    void Start()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                                              .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        SignIn();
    }

    /// <summary>
    /// Reads authentication state straight from the Play Games instance. It depends on the platform
    /// having been initialized in Start.
    /// </summary>
    public bool IsUserSignedIn()
    {
        return PlayGamesPlatform.Instance.localUser.authenticated;

    }
    /// <summary>
    /// Starts authentication only when the local user is not already authenticated. The result
    /// callback does not act on the outcome.
    /// </summary>
    void SignIn()
    {

        if(!Social.localUser.authenticated){
            Social.localUser.Authenticate((bool success) =>
                                             {
                                                 if (success)
                                                 {
                                                 }
                                             });
        }
    }

    /// <summary>
    /// The difference between enemies encountered and enemies slain serves as the count here,
    /// checked against 5, 15, 50 and 100. For example, 40 encountered and 22 slain gives 18, which
    /// meets the first two thresholds only. Thresholds are tested independently, so one call can
    /// report several achievements.
    /// </summary>
    public void CheckDeathAchievements()
    {
        if (PlayerPreferences.pp.achievements[38] == false && PlayerPreferences.pp.enemiesEncountered - PlayerPreferences.pp.enemiesSlain >= 5)
        {
            //mud
            Social.ReportProgress("CgkIgNvtg68QEAIQJA", 100.0f, ach38);
        }
        if (PlayerPreferences.pp.achievements[39] == false && PlayerPreferences.pp.enemiesEncountered - PlayerPreferences.pp.enemiesSlain >= 15)
        {
            //here_be_workers
            Social.ReportProgress("CgkIgNvtg68QEAIQGQ", 100.0f, ach39);
        }
        if (PlayerPreferences.pp.achievements[40] == false && PlayerPreferences.pp.enemiesEncountered - PlayerPreferences.pp.enemiesSlain >= 50)
        {
            //Floran
            Social.ReportProgress("CgkIgNvtg68QEAIQOw", 100.0f, ach40);
        }
        if (PlayerPreferences.pp.achievements[41] == false && PlayerPreferences.pp.enemiesEncountered - PlayerPreferences.pp.enemiesSlain >= 100)
        {
            //Laid_to_Rest
            Social.ReportProgress("CgkIgNvtg68QEAIQPA", 100.0f, ach41);
        }
    }
    /// <summary>
    /// Each achievement needs chainLen to equal its value exactly, 8 through 12. One call reports
    /// at most one of them, and a length of 7 or 13 reports none.
    /// </summary>
    public void CheckChainLengthAchievements(int chainLen)
    {
        if (PlayerPreferences.pp.achievements[42] == false && chainLen == 8)
        {
            //WinPlus3Lengths
            Social.ReportProgress("CgkIgNvtg68QEAIQGg", 100.0f, ach42);
        }
        if (PlayerPreferences.pp.achievements[43] == false && chainLen == 9)
        {
            //WinPlus4Lengths
            Social.ReportProgress("CgkIgNvtg68QEAIQGw", 100.0f, ach43);
        }
        if (PlayerPreferences.pp.achievements[44] == false && chainLen == 10)
        {
            //WinPlus5Lengths
            Social.ReportProgress("CgkIgNvtg68QEAIQHA", 100.0f, ach44);
        }
        if (PlayerPreferences.pp.achievements[45] == false && chainLen == 11)
        {
            //WinPlus6Lengths
            Social.ReportProgress("CgkIgNvtg68QEAIQHQ", 100.0f, ach45);
        }
        if (PlayerPreferences.pp.achievements[46] == false && chainLen == 12)
        {
            //WinPlus7Lengths
            Social.ReportProgress("CgkIgNvtg68QEAIQHg", 100.0f, ach46);
        }
    }

    /// <summary>
    /// spellsCast is indexed 0 to 3, and each index has two achievements. A count above 0 means the
    /// spell was cast at least once, and a count above 9 means ten or more times. Index 0 pairs
    /// with flags 33 and 37. Indices 1 to 3 pair with flags 30 to 32 and 34 to 36.
    /// </summary>
    public void CheckSpellAchievements()
    { 
        if (PlayerPreferences.pp.achievements[30] == false && PlayerPreferences.pp.spellsCast[1] > 0)
        {
            //fiery_sap
            Social.ReportProgress("CgkIgNvtg68QEAIQIA", 100.0f, ach30);
        }
        if (PlayerPreferences.pp.achievements[31] == false && PlayerPreferences.pp.spellsCast[2] > 0)
        {
            //glacial_sap
            Social.ReportProgress("CgkIgNvtg68QEAIQHw", 100.0f, ach31);
        }
        if (PlayerPreferences.pp.achievements[32] == false && PlayerPreferences.pp.spellsCast[3] > 0)
        {
            //sands_sap
            Social.ReportProgress("CgkIgNvtg68QEAIQIQ", 100.0f, ach32);
        }
        if (PlayerPreferences.pp.achievements[33] == false && PlayerPreferences.pp.spellsCast[0] > 0)
        {
            //woods_sap
            Social.ReportProgress("CgkIgNvtg68QEAIQIg", 100.0f, ach33);
        }
        if (PlayerPreferences.pp.achievements[34] == false && PlayerPreferences.pp.spellsCast[1] > 9)
        {
            //fiery_sapper
            Social.ReportProgress("CgkIgNvtg68QEAIQFQ", 100.0f, ach34);
        }
        if (PlayerPreferences.pp.achievements[35] == false && PlayerPreferences.pp.spellsCast[2] > 9)
        {
            //glacial_sapper
            Social.ReportProgress("CgkIgNvtg68QEAIQFg", 100.0f, ach35);
        }
        if (PlayerPreferences.pp.achievements[36] == false && PlayerPreferences.pp.spellsCast[3] > 9)
        {
            //sands_sapper
            Social.ReportProgress("CgkIgNvtg68QEAIQFw", 100.0f, ach36);
        }
        if (PlayerPreferences.pp.achievements[37] == false && PlayerPreferences.pp.spellsCast[0] > 9)
        {
            //woods_sapper
            Social.ReportProgress("CgkIgNvtg68QEAIQGA", 100.0f, ach37);
        }

    }

    /// <summary>
    /// The two item classes are compared as integers against tiers 0 to 4, and a tier needs both
    /// weapon and shield at or above it. For example, weapon 3 and shield 2 meet tiers 0 to 2. Tier
    /// 0 also needs weaponLevel and shieldLevel of at least 1. The later checks use the stored
    /// levels and the reward count, not the parameters.
    /// </summary>
    public void CheckRewardAchievements(E_ItemClass eweapon, E_ItemClass eshield)
        //this is for instantiating levels, so that we know which item we have from other collecting
    {

        int tempweapon = (int)eweapon;
        int tempshield = (int)eshield;

        // This is the only tier that also checks both stored levels. With levels at 0 it fails
        // even though a non-negative enum passes the first two tests.
        if (PlayerPreferences.pp.achievements[13] == false && tempweapon >= 0 && tempshield >= 0 && PlayerPreferences.pp.weaponLevel >= 1 && PlayerPreferences.pp.shieldLevel >= 1)
        {
            //all_wood
            Social.ReportProgress("CgkIgNvtg68QEAIQBg", 100.0f, ach13);
        }
        if (PlayerPreferences.pp.achievements[14] == false && tempweapon >= 1 && tempshield >= 1)
        {
            //all_copper
            Social.ReportProgress("CgkIgNvtg68QEAIQBw", 100.0f, ach14);
        }
        if (PlayerPreferences.pp.achievements[15] == false && tempweapon >= 2 && tempshield >= 2)
        {
            //all_iron
            Social.ReportProgress("CgkIgNvtg68QEAIQCA", 100.0f, ach15);
        }
        if (PlayerPreferences.pp.achievements[16] == false && tempweapon >= 3 && tempshield >= 3)
        {
            //all_steel
            Social.ReportProgress("CgkIgNvtg68QEAIQCQ", 100.0f, ach16);
        }
        if (PlayerPreferences.pp.achievements[17] == false && tempweapon >= 4 && tempshield >= 4)
        {
            //all_diamond
            Social.ReportProgress("CgkIgNvtg68QEAIQCg", 100.0f, ach17);
        }
        // Shield and weapon acquisition depend only on the stored levels being at least 1,
        // separate from the item class passed in.
        if (PlayerPreferences.pp.achievements[4] == false && PlayerPreferences.pp.shieldLevel >= 1)
        {
            //acquire_shield
            Social.ReportProgress("CgkIgNvtg68QEAIQJQ", 100.0f, ach4);
        }
        if (PlayerPreferences.pp.achievements[5] == false && PlayerPreferences.pp.weaponLevel >= 1)
        {
            //acquire_weapon
            Social.ReportProgress("CgkIgNvtg68QEAIQJg", 100.0f, ach5);
        }
        // Flags 11 and 12 use the same condition, so one call that meets it reports both
        // achievements.
        if (PlayerPreferences.pp.achievements[11] == false && PlayerPreferences.pp.weaponLevel >= 130)
        {
            //enraging_red
            Social.ReportProgress("CgkIgNvtg68QEAIQBA", 100.0f, ach11);
        }
        if (PlayerPreferences.pp.achievements[12] == false && PlayerPreferences.pp.weaponLevel >= 130)
        {
            //embalming_purple
            Social.ReportProgress("CgkIgNvtg68QEAIQBQ", 100.0f, ach12);
        }
        // numOfRewards is checked against 10, 25, 100, 200 and 400. A count of 120 reports the
        // first three on one call if none were earned before.
        if (PlayerPreferences.pp.achievements[6] == false && PlayerPreferences.pp.numOfRewards >= 10)
        {
            //10_rewards
            Social.ReportProgress("CgkIgNvtg68QEAIQEw", 100.0f, ach6);
        }
        if (PlayerPreferences.pp.achievements[7] == false && PlayerPreferences.pp.numOfRewards >= 25)
        {
            //25_rewards
            Social.ReportProgress("CgkIgNvtg68QEAIQFA", 100.0f, ach7);
        }
        if (PlayerPreferences.pp.achievements[8] == false && PlayerPreferences.pp.numOfRewards >= 100)
        {
            //100_rewards
            Social.ReportProgress("CgkIgNvtg68QEAIQMw", 100.0f, ach8);
        }
        if (PlayerPreferences.pp.achievements[9] == false && PlayerPreferences.pp.numOfRewards >= 200)
        {
            //200_rewards
            Social.ReportProgress("CgkIgNvtg68QEAIQNA", 100.0f, ach9);
        }
        if (PlayerPreferences.pp.achievements[10] == false && PlayerPreferences.pp.numOfRewards >= 400)
        {
            //400_rewards
            Social.ReportProgress("CgkIgNvtg68QEAIQNQ", 100.0f, ach10);
        }
        

    }

    /// <summary>
    /// Uses the total number of enemies encountered, whether won or not, against 10, 100, 250 and
    /// 500. Each threshold reports on its own.
    /// </summary>
    public void CheckNumberOfBattlesAchievements()
    {
        if (PlayerPreferences.pp.achievements[47] == false && PlayerPreferences.pp.enemiesEncountered >= 10)
        {
            Social.ReportProgress("CgkIgNvtg68QEAIQPQ", 100.0f, ach47);
        }
        if (PlayerPreferences.pp.achievements[48] == false && PlayerPreferences.pp.enemiesEncountered >= 100)
        {
            Social.ReportProgress("CgkIgNvtg68QEAIQEA", 100.0f, ach48);
        }
        if (PlayerPreferences.pp.achievements[49] == false && PlayerPreferences.pp.enemiesEncountered >= 250)
        {
            Social.ReportProgress("CgkIgNvtg68QEAIQPg", 100.0f, ach49);
        }
        if (PlayerPreferences.pp.achievements[50] == false && PlayerPreferences.pp.enemiesEncountered >= 500)
        {
            Social.ReportProgress("CgkIgNvtg68QEAIQEQ", 100.0f, ach50);
        }
    }

    /// <summary>
    /// The low check passes for any value at or below 0.01f. The full check needs exact float
    /// equality with 1.0f, so 0.999f does not count.
    /// </summary>
    public void BattleHPWinAchievements(float health)
    {
        if (PlayerPreferences.pp.achievements[27] == false && health <= 0.01f)
        {
            //low_hp_battle
            Social.ReportProgress("CgkIgNvtg68QEAIQCw", 100.0f, ach27);
        }
        if (PlayerPreferences.pp.achievements[28] == false && health == 1.0f)
        {
            //full_hp_battle
            Social.ReportProgress("CgkIgNvtg68QEAIQDA", 100.0f, ach28);
        }
    }

    /// <summary>
    /// Has no condition beyond the flag, so the caller decides when the feat occurred. Each call
    /// before the report succeeds sends it again.
    /// </summary>
    public void BattleWinOneBlowAchievement()
    {
        if (PlayerPreferences.pp.achievements[29] == false)
        {
            //one_bloodline_win
            Social.ReportProgress("CgkIgNvtg68QEAIQDQ", 100.0f, ach29);
        }

    }

    /// <summary>
    /// Counts unlocked entries among locationData 0 to 7 and reports only when all 8 are unlocked.
    /// The direct reads of entries 8 and 9 need locationData to have at least 10 entries.
    /// </summary>
    public void LocationUnlockAchievements()
    {
        if (PlayerPreferences.pp.achievements[1] == false)
        {
            // Counting happens only while flag 1 is unset, so the list is not scanned once the
            // achievement is earned.
            int locationUnlockedCount = PlayerPreferences.pp.locationData.Where(unlockedAmongFirstEight).Count();
            
            if (locationUnlockedCount == 8)
            {
                //unlock_overworld
                Social.ReportProgress("CgkIgNvtg68QEAIQAQ", 100.0f, ach1);
            }
        }
        // Needs both entries 8 and 9 unlocked. Either one alone is not enough.
        if (PlayerPreferences.pp.achievements[2] == false && PlayerPreferences.pp.locationData[8].locationUnlocked && PlayerPreferences.pp.locationData[9].locationUnlocked)
        {
            //unlock_underworld
            Social.ReportProgress("CgkIgNvtg68QEAIQAg", 100.0f, ach2);
        }
        if (PlayerPreferences.pp.achievements[3] == false)
        {
            // Counts unlocked entries across the whole list. The count must equal 10 exactly, so
            // with more than ten locations, all unlocked, it would not match.
            int locationUnlockedCount = PlayerPreferences.pp.locationData.Where(isUnlocked).Count();
            
            if (locationUnlockedCount == 10)
            {
                //unlock_all
                Social.ReportProgress("CgkIgNvtg68QEAIQAw", 100.0f, ach3);
            }
        }


    }

    /// <summary>
    /// Runs in two stages. First the current location's ID (1 to 10) picks one completion
    /// achievement, flags 51 to 60. Then overall wins and per-location minimum kills are checked no
    /// matter what the ID is. An ID outside 1 to 10 skips only the first stage.
    /// </summary>
    public void LocationDefeatedAchievements(Location curLoc)
    {
        // locationInfo.locationID chooses the case, but the kill counts come from
        // curLoc.locationData, so the caller must supply a Location whose two parts belong
        // together.
        switch (curLoc.locationInfo.locationID)
        {
            case 1:
                // A location counts as complete when exactly 10 enemyDefeated slots have at least
                // one kill. For example, nine positive entries and one 0 gives 9, so nothing is
                // reported.
                if (PlayerPreferences.pp.achievements[51] == false)
                {
                    //complete_terrace_of_soil
                    int completeTerrace = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeTerrace == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQJw", 100.0f, ach51);
                    }
                }

                break;
            // Same rule as case 1, applied to flag 52.
            case 2:
                if (PlayerPreferences.pp.achievements[52] == false)
                {
                    //complete_gardens_of_glory
                    int completeGarden = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeGarden == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQKA", 100.0f, ach52);
                    }
                }
                break;
            // Same completion rule, applied to flag 53.
            case 3:
                if (PlayerPreferences.pp.achievements[53] == false)
                {
                    //complete_dark_forest
                    int completeForest = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeForest == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQKQ", 100.0f, ach53);
                    }
                }
                break;
            // Same completion rule, applied to flag 54.
            case 4:
                if (PlayerPreferences.pp.achievements[54] == false)
                {
                    //complete_loop_desert
                    int completeDesert = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeDesert == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQKg", 100.0f, ach54);
                    }
                }
                break;
            // Same completion rule, applied to flag 55.
            case 5:
                if (PlayerPreferences.pp.achievements[55] == false)
                {
                    //complete_snowy_steppe
                    int completeSnow = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeSnow == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQKw", 100.0f, ach55);
                    }
                }
                break;
            // Same completion rule, applied to flag 56.
            case 6:
                if (PlayerPreferences.pp.achievements[56] == false)
                {
                    //complete_the_ancient_pit
                    int completeAncientPit = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeAncientPit == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQLA", 100.0f, ach56);
                    }
                }
                break;
            // Same completion rule, applied to flag 57.
            case 7:
                if (PlayerPreferences.pp.achievements[57] == false)
                {
                    //complete_deepwood_cavern
                    int completeDeepWood = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeDeepWood == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQLQ", 100.0f, ach57);
                    }
                }
                break;
            // Same completion rule, applied to flag 58.
            case 8:
                if (PlayerPreferences.pp.achievements[58] == false)
                {
                    //complete_arctic_cavern
                    int completeArctic = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeArctic == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQLg", 100.0f, ach58);
                    }
                }
                break;
            // Same completion rule, applied to flag 59.
            case 9:
                if (PlayerPreferences.pp.achievements[59] == false)
                {
                    //complete_forbidden_laboratory
                    int completeLab = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeLab == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQMg", 100.0f, ach59);
                    }
                }
                break;
            // Same completion rule, applied to flag 60.
            case 10:
                if (PlayerPreferences.pp.achievements[60] == false)
                {
                    //complete_dried_up_lake
                    int completeLake = curLoc.locationData.enemyDefeated.Where(hasKill).Count();
                    
                    if (completeLake == 10)
                    {
                        Social.ReportProgress("CgkIgNvtg68QEAIQMA", 100.0f, ach60);
                    }
                }
                break;
            // Unknown IDs skip the completion check and fall through to the win and minimum-kill
            // checks below.
            default:
                break;
        }
        // Win counts use enemiesSlain against 1, 10, 25, 100, 250 and 500. One call can report
        // several tiers, such as the first three once 30 wins are reached together.
        if (PlayerPreferences.pp.achievements[18] == false && PlayerPreferences.pp.enemiesSlain >= 1)
        {
            //battle_won
            Social.ReportProgress("CgkIgNvtg68QEAIQIw", 100.0f, ach18);
        }
        if (PlayerPreferences.pp.achievements[19] == false && PlayerPreferences.pp.enemiesSlain >= 10)
        {
            //10_wins
            Social.ReportProgress("CgkIgNvtg68QEAIQNg", 100.0f, ach19);
        }
        if (PlayerPreferences.pp.achievements[20] == false && PlayerPreferences.pp.enemiesSlain >= 25)
        {
            //25_wins
            Social.ReportProgress("CgkIgNvtg68QEAIQNw", 100.0f, ach20);
        }
        if (PlayerPreferences.pp.achievements[21] == false && PlayerPreferences.pp.enemiesSlain >= 100)
        {
            //100_wins
            Social.ReportProgress("CgkIgNvtg68QEAIQOA", 100.0f, ach21);
        }
        if (PlayerPreferences.pp.achievements[22] == false && PlayerPreferences.pp.enemiesSlain >= 250)
        {
            //250_wins
            Social.ReportProgress("CgkIgNvtg68QEAIQOQ", 100.0f, ach22);
        }
        if (PlayerPreferences.pp.achievements[23] == false && PlayerPreferences.pp.enemiesSlain >= 500)
        {
            //500_wins
            Social.ReportProgress("CgkIgNvtg68QEAIQOg", 100.0f, ach23);
        }

        // The minimum over all locations of each location's minimum kill count, which is the
        // lowest entry across every enemyDefeated array. For example, per-location minimums of 3,
        // 1 and 6 give 1. Min throws if locationData is empty.
        var minPerLocDef = PlayerPreferences.pp.locationData.Select(fewestKills).Min();

        // A minimum of 1 means every enemy slot in every location has been beaten at least once.
        if (PlayerPreferences.pp.achievements[24] == false && minPerLocDef >= 1)
        {
            //single_location_defeat
            Social.ReportProgress("CgkIgNvtg68QEAIQDg", 100.0f, ach24);
        }
        // Needs every slot beaten at least twice.
        if (PlayerPreferences.pp.achievements[25] == false && minPerLocDef >= 2)
        {
            //2_location_defeat
            Social.ReportProgress("CgkIgNvtg68QEAIQEg", 100.0f, ach25);
        }
        // Needs every slot beaten at least five times. A minimum of 4 reports only flags 24 and
        // 25.
        if (PlayerPreferences.pp.achievements[26] == false && minPerLocDef >= 5)
        {
            //full_location_defeat
            Social.ReportProgress("CgkIgNvtg68QEAIQDw", 100.0f, ach26);
        }




    }

    /// <summary>
    /// Reports incremental progress as level times 10. For example, level 4 sends 40. Unlike the
    /// other checks, the flag is set only when the report succeeds and progress has reached 100,
    /// which happens at level 10 or higher. Until then, each call sends the current progress again.
    /// </summary>
    public void LevelUpAchievement()
    {
        // Computed before the flag check and captured by the callback, so the callback tests the
        // same value that was sent.
        float achProg = PlayerPreferences.pp.level * 10;

        if (PlayerPreferences.pp.achievements[0] == false)
        {
            //lvl1up
            Social.ReportProgress("CgkIgNvtg68QEAIQLw", achProg, (bool success) =>
            {
                // A successful partial report leaves flag 0 false, so the next level-up sends the
                // updated progress.
                if (success && achProg >= 100f)
                  {
                    PlayerPreferences.pp.achievements[0] = true;
                    PlayerPreferences.pp.SaveData();
                  }
            });
        }
    }

    

}
