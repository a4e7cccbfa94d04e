/*
 * Loads the game's JSON tables from Resources once in Awake and serves lookups over them. It also
 * exposes the player's saved progress and settings as properties backed by PlayerPrefs. Awake
 * stores the component in the static instance and fills the private arrays, so it must run before
 * any lookup is called. Each lookup walks one array in order, matching on key fields. List-valued
 * settings are saved as one dash-joined string such as "1-3-7" and parsed back with int.Parse on
 * every read. Mission and achievement progress uses PlayerPrefs keys built from enum names, so
 * counters, completion flags and the daily reset all depend on that naming.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SimpleJSON;

public class Func : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake without a duplicate check, so a later Func instance replaces the
    /// reference.
    /// </summary>
    public static Func instance;
    private JSONArray AngleKnifeNode, CircleNormalData, CircleBossData, KnifeAngle, WeaponShop, PackShop,MissionData,BgData,AchivementData;
    public float _CoinBonus;
    void Awake()
    {
        instance = this;
        AngleKnifeNode = GetArray("PosiKnife");
        CircleNormalData = GetArray("DataCircle");
        CircleBossData = GetArray("BossCircle");
        KnifeAngle = GetArray("KnifeAngle");
        WeaponShop = GetArray("WeaponShop");
        PackShop = GetArray("Pack");
        MissionData = GetArray("Mission");
        BgData = GetArray("BG");
        AchivementData = GetArray("Achivement");
        // Caps rendering at 60 frames per second for the whole application.
        Application.targetFrameRate = 60;
    }
    JSONArray GetArray(string Path)
    {
        // Resources.Load returns null for an unknown path, and each 'as' cast yields null when the
        // asset isn't text or the parsed root isn't a JSON array.
        var textAsset = Resources.Load(Path) as TextAsset;
        if(textAsset != null)
        {
            return JSON.Parse(textAsset.text) as JSONArray;
        }
        return null;
    }
    /// <summary>
    /// Expects three colon-separated numbers, for example "1.5:-2:0" gives (1.5, -2, 0). The
    /// invariant culture keeps '.' as the decimal mark whatever the device locale is, and the
    /// string is split once per component.
    /// </summary>
    Vector3 StringToVector(string s)
    {
        return new Vector3(float.Parse(s.Split(':')[0], CultureInfo.InvariantCulture), float.Parse(s.Split(':')[1], CultureInfo.InvariantCulture), float.Parse(s.Split(':')[2], CultureInfo.InvariantCulture));
    }
    /// <summary>
    /// Returns the position of the first row whose Angle equals the argument, or Vector3.zero when
    /// no row matches.
    /// </summary>
    public Vector3 GetPosiKnife(int angle)
    {
        foreach (JSONNode n in AngleKnifeNode)
        {
            if (angle == n["Angle"].AsInt)
            {
                return StringToVector(n["Posi"].Value);
            }
        }
        return Vector3.zero;
    }
    /// <summary>
    /// The loop has no break, so if several rows share the ID, the last one is used. Its Knife
    /// field is dash-separated, for example "3-8-12" gives [3, 8, 12].
    /// </summary>
    public List<int> AllKnifePackShop(int id)
    {
        JSONNode pack = null;
        List<int> l = new List<int>();
        foreach (JSONNode n in PackShop)
        {
            if (id == n["ID"].AsInt)
            {
                pack = n;
            }
        }
        string[] result = pack["Knife"].Value.Split('-');
        foreach(string s in result)
        {
            l.Add(int.Parse(s));
        }
        return l;
    }
    /// <summary>
    /// Normal and boss rows are keyed differently, by Turn here and by Boss in NodeBossCircleData.
    /// Both methods return the first match or null.
    /// </summary>
    public JSONNode NodeCircleData(int turn)
    {
        foreach(JSONNode n in CircleNormalData)
        {
            if(turn== n["Turn"].AsInt)
            {
                return n;
            }
        }
        return null;
    }
    public JSONNode NodeBossCircleData(int turn)
    {
        foreach (JSONNode n in CircleBossData)
        {
            if (turn == n["Boss"].AsInt)
            {
                return n;
            }
        }
        return null;
    }
    public JSONNode NodeWeaponShop(int id)
    {
        foreach (JSONNode n in WeaponShop)
        {
            if (id == n["ID"].AsInt)
            {
                return n;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns an empty list for an empty string instead of calling int.Parse on "". Any other
    /// input must be dash-separated integers.
    /// </summary>
    public List<int> ConvertStringToInt(string text)
    {
        List<int> l = new List<int>();
        if(text.Length==0)
        {
            return l;
        }
        string[] result = text.Split('-');
        foreach(string s in result)
        {
            l.Add(int.Parse(s));
        }
        return l;
    }
    /// <summary>
    /// Collects every KnifeAngle row whose NumKnife equals MaxKnife and picks one at random. The
    /// integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1, and at
    /// least one row must match.
    /// </summary>
    public List<int> AllAngleKnife(int MaxKnife)
    {
        List<JSONNode> l = new List<JSONNode>();
        foreach(JSONNode n in KnifeAngle)
        {
            if(MaxKnife == n["NumKnife"].AsInt)
            {
                l.Add(n);
            }
        }
        int random = Random.Range(0, l.Count);
        string resultS = l[random]["AngleKnife"];
        return ConvertStringToInt(resultS);
    }
    public JSONNode _BgNode(int Id)
    {
        foreach(JSONNode n in BgData)
        {
            if(n["ID"].AsInt ==Id)
            {
                return n;
            }
        }
        return null;
    }
    /// <summary>
    /// These int properties read and write PlayerPrefs directly, so every get hits storage and
    /// nothing is cached in the component. Unset keys return the default given in each getter.
    /// </summary>
    public int Coin
    {
        get { return PlayerPrefs.GetInt("Coin",0); }
        set { PlayerPrefs.SetInt("Coin", value); }
    }
    public int StageBest
    {
        get { return PlayerPrefs.GetInt("LevelBest", 0); }
        set { PlayerPrefs.SetInt("LevelBest", value); }
    }
    public int ScoreBest
    {
        get { return PlayerPrefs.GetInt("ScoreBest", 0); }
        set { PlayerPrefs.SetInt("ScoreBest", value); }
    }
    public int ScoreBestChallenges
    {
        get { return PlayerPrefs.GetInt("ScoreBestChallenges",0); }
        set { PlayerPrefs.SetInt("ScoreBestChallenges", value); }
    }
    /// <summary>
    /// Defaults to "1" before anything is saved, so the first read yields [1]. The setter reads
    /// value[0], so the list must hold at least one element. For example, [1, 4, 6] is stored as
    /// "1-4-6".
    /// </summary>
    public List<int> Weapon
    {
        get
        {
            List<int> list = new List<int>();
            string listWeapon = PlayerPrefs.GetString("WeaponUnlock", "1");
            string[] result =  listWeapon.Split('-');
            foreach(string s in result)
            {
                list.Add(int.Parse(s));
            }
            return list;
        }
        set
        {
            string l = value[0] + string.Empty;
            for(int i = 1; i < value.Count; i++)
            {
                l += "-" + value[i];
            }
            PlayerPrefs.SetString("WeaponUnlock", l);
        }
    }
    /// <summary>
    /// Follows the same dash-joined format as Weapon, but with a default of "0", so a fresh save
    /// reads as [0].
    /// </summary>
    public List<int> Pack
    {
        get
        {
            List<int> list = new List<int>();
            string listPack = PlayerPrefs.GetString("Pack", "0");
            string[] result = listPack.Split('-');
            foreach (string s in result)
            {
                list.Add(int.Parse(s));
            }
            return list;
        }
        set
        {
            string l = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                l += "-" + value[i];
            }
            PlayerPrefs.SetString("Pack", l);
        }
    }
    public int CurrentWeapon
    {
        get { return PlayerPrefs.GetInt("CurrentWeapon", 1); }
        set { PlayerPrefs.SetInt("CurrentWeapon", value); }
    }
    public int LevelCurrentModeChallenges
    {
        get { return PlayerPrefs.GetInt("LevelCurrentModeChallenges", 1); }
        set { PlayerPrefs.SetInt("LevelCurrentModeChallenges", value); }
    }
    public int Sound
    {
        get { return PlayerPrefs.GetInt("Sound", 1); }
        set { PlayerPrefs.SetInt("Sound", value); }
    }
    public int Vibration
    {
        get { return PlayerPrefs.GetInt("Vibration",1); }
        set { PlayerPrefs.SetInt("Vibration", value); }
    }
    /// <summary>
    /// LeftHand, IsVip and the flags below default to -1 when their key has never been written.
    /// </summary>
    public int LeftHand
    {
        get { return PlayerPrefs.GetInt("LeftHand",-1); }
        set { PlayerPrefs.SetInt("LeftHand", value); }
    }
    public int IsVip
    {
        get { return PlayerPrefs.GetInt("Vip", -1); }
        set { PlayerPrefs.SetInt("Vip", value); }
    }
    #region daily
    public int DayLast
    {
        get { return PlayerPrefs.GetInt("DayLast", 0); }
        set { PlayerPrefs.SetInt("DayLast", value); }
    }
    public int CountDaily
    {
        get { return PlayerPrefs.GetInt("CountDaily", -1); }
        set { PlayerPrefs.SetInt("CountDaily", value); }
    }
    public List<int> DailyID
    {
        get
        {
            List<int> list = new List<int>();
            // With no saved value this reads as [99].
            string listPack = PlayerPrefs.GetString("Daily", "99");
            string[] result = listPack.Split('-');
            foreach (string s in result)
            {
                list.Add(int.Parse(s));
            }
            return list;
        }
        set
        {
            string l = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                l += "-" + value[i];
            }
            PlayerPrefs.SetString("Daily", l);
        }
    }
    #endregion
    public int RemoveAds1
    {
        get { return PlayerPrefs.GetInt("RemoveAds1", -1); }
        set { PlayerPrefs.SetInt("RemoveAds1", value); }
    }
    public int RemoveAds2
    {
        get { return PlayerPrefs.GetInt("RemoveAds2", -1); }
        set { PlayerPrefs.SetInt("RemoveAds2", value); }
    }
    public int Rate
    {
        get { return PlayerPrefs.GetInt("Rate", -1); }
        set { PlayerPrefs.SetInt("Rate", value); }
    }
    public int Fb
    {
        get { return PlayerPrefs.GetInt("Fb", -1); }
        set { PlayerPrefs.SetInt("Fb", value); }
    }
    public int IG
    {
        get { return PlayerPrefs.GetInt("IG", -1); }
        set { PlayerPrefs.SetInt("IG", value); }
    }
    public int CountGetGift
    {
        get { return PlayerPrefs.GetInt("CountGetGift", 0); }
        set { PlayerPrefs.SetInt("CountGetGift", value); }
    }
    public int BGCurrent
    {
        get { return PlayerPrefs.GetInt("BGCurrent", 1); }
        set { PlayerPrefs.SetInt("BGCurrent", value); }
    }
    public List<int> BG
    {
        get
        {
            List<int> list = new List<int>();
            // A fresh save starts with [1, 2, 3, 4, 5]. The setter overwrites the whole list, so
            // callers must pass every entry they want to keep.
            string listBg = PlayerPrefs.GetString("BG", "1-2-3-4-5");
            string[] result = listBg.Split('-');
            foreach(string s in result)
            {
                list.Add(int.Parse(s));
            }
            return list;
        }
        set
        {
            string l = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                l += "-" + value[i];
            }
            PlayerPrefs.SetString("BG", l);
        }
    }
    public List<int> BGVip
    {
        get
        {
            List<int> list = new List<int>();
            string listPack = PlayerPrefs.GetString("BGVip", "0");
            // An empty stored string returns an empty list, so the value "" can stand for no
            // entries. The setter still needs at least one element.
            if (string.IsNullOrEmpty(listPack))
            {
                return list;
            }
            string[] result = listPack.Split('-');
            foreach (string s in result)
            {
                list.Add(int.Parse(s));
            }
            return list;
        }
        set
        {
            string l = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                l += "-" + value[i];
            }
            PlayerPrefs.SetString("BGVip", l);
        }
    }
    #region Misison
    /// <summary>
    /// A row matches only when its Type text equals the enum name and its ID matches. Renaming a
    /// MissionType member therefore changes which rows are found.
    /// </summary>
    public JSONNode GetDataMisison(MissionType type, int Id)
    {
        foreach (JSONNode n in MissionData)
        {
            if (n["Type"].Value == type.ToString() && n["ID"].AsInt == Id)
            {
                return n;
            }
        }
        return null;
    }
    public List<int> IDMissionDaily
    {
        get
        {
            List<int> list = new List<int>();
            string listPack = PlayerPrefs.GetString("IDMissionDaily", "0");
            // As in BGVip, an empty saved string gives an empty list rather than a parse of "".
            if(string.IsNullOrEmpty(listPack))
            {
                return list;
            }
            string[] result = listPack.Split('-');
            foreach (string s in result)
            {
                list.Add(int.Parse(s));
            }
            return list;
        }
        set
        {
            string l = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                l += "-" + value[i];
            }
            PlayerPrefs.SetString("IDMissionDaily", l);
        }
    }
    /// <summary>
    /// The progress counter is stored under the bare enum name, for example under "Kill" for a
    /// member named Kill, with a default of 0.
    /// </summary>
    public float GetCountMissionDaily(MissionType type)
    {
        return PlayerPrefs.GetFloat(type.ToString(), 0);
    }
    public void SetCountMissionDaily(MissionType type, float value)
    {
        // Adds to the stored total rather than replacing it. If 3 is stored and value is 2, the
        // key then holds 5.
        PlayerPrefs.SetFloat(type.ToString(), PlayerPrefs.GetFloat(type.ToString())+value);
    }
    public void SetComplete(MissionType type)
    {
        PlayerPrefs.SetInt("MissionType" + type, 1);
    }
    /// <summary>
    /// Only the presence of the key counts, so the stored value makes no difference. Only deleting
    /// the key clears it.
    /// </summary>
    public bool CheckComplete(MissionType type)
    {
        return PlayerPrefs.HasKey("MissionType" + type);
    }
    /// <summary>
    /// Each entry of MissionDaily is used both as a bare counter key and as the suffix of the
    /// "MissionType" completion key. The entries must therefore be MissionType names for the
    /// counters and flags written above to be removed. Both list keys are then deleted, so the next
    /// reads fall back to their defaults.
    /// </summary>
    public void ResetIfPassDay()
    {
        foreach(string n in MissionDaily)
        {
            PlayerPrefs.DeleteKey(n);
            PlayerPrefs.DeleteKey("MissionType"+n);
        }
        PlayerPrefs.DeleteKey("MissionDaily");
        PlayerPrefs.DeleteKey("IDMissionDaily");
    }
    public List<string> MissionDaily
    {
        get
        {
            List<string> list = new List<string>();
            // An unset key returns an empty string, and Split on that yields one empty entry. The
            // list then holds [""] rather than being empty.
            string listBg = PlayerPrefs.GetString("MissionDaily");
            string[] result = listBg.Split('-');
            foreach (string s in result)
            {
                list.Add(s);
            }
            return list;
        }
        set
        {
            string l = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                l += "-" + value[i];
            }
            PlayerPrefs.SetString("MissionDaily", l);
        }
    }
    #endregion

    #region Achivemnt
    /// <summary>
    /// Achievement state uses three key families per type: "Achivement" for the current ID (default
    /// 1), "AchivementCount" for progress, and "AchivementCheck" for completion.
    /// </summary>
    public int IDAchivementNow(Achivement type)
    {
        return PlayerPrefs.GetInt("Achivement"+type.ToString(),1);
    }
    public void IDAchivementNow(Achivement type, int id)
    {
        PlayerPrefs.SetInt("Achivement" + type.ToString(), id);
    }
    public float TiendoAchivement(Achivement type)
    {
        return PlayerPrefs.GetFloat("AchivementCount" + type.ToString());
    }
    public void TiendoAchivement(Achivement type, float amount)
    {

        // Accumulates just like SetCountMissionDaily. If 10 is stored and amount is 5, the key
        // then holds 15.
        PlayerPrefs.SetFloat("AchivementCount" + type.ToString(), TiendoAchivement(type) + amount);

    }
    /// <summary>
    /// Tests only whether the key exists. SetCompleteAchivement writes a float, but any stored
    /// value counts.
    /// </summary>
    public bool CheckCompleteAchivement(Achivement type)
    {
        return PlayerPrefs.HasKey("AchivementCheck" + type);
    }
    public void SetCompleteAchivement(Achivement type)
    {
        PlayerPrefs.SetFloat("AchivementCheck" + type, 1);
    }
    /// <summary>
    /// Same lookup rule as GetDataMisison: the Type text must equal the enum name, and the first
    /// row with a matching ID is returned, or null if none matches.
    /// </summary>
    public JSONNode GetDataAchivement(Achivement type, int Id)
    {
        foreach (JSONNode n in AchivementData)
        {
            if (n["Type"].Value == type.ToString() && n["ID"].AsInt == Id)
            {
                return n;
            }
        }
        return null;
    }
    /// <summary>
    /// Stored under its own key, separate from the "Achivement" prefixes above. An unset key reads
    /// as [""], as MissionDaily does.
    /// </summary>
    public List<string> Achivemnt
    {
        get
        {
            List<string> list = new List<string>();
            string listBg = PlayerPrefs.GetString("Achivemnt");
            string[] result = listBg.Split('-');
            foreach (string s in result)
            {
                list.Add(s);
            }
            return list;
        }
        set
        {
            string l = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                l += "-" + value[i];
            }
            PlayerPrefs.SetString("Achivemnt", l);
        }
    }
    #endregion
    /// <summary>
    /// Default 0 when unset.
    /// </summary>
    public int LevelTangDaoTangThem
    {
        get
        {
            return PlayerPrefs.GetInt("LevelTangDaoTangThem", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LevelTangDaoTangThem", value);
        }
    }
    /// <summary>
    /// Starts at 2 rather than 0 or 1 when the key has never been written.
    /// </summary>
    public int LevelHienTai
    {
        get
        {
            return PlayerPrefs.GetInt("LevelHienTai", 2);
        }
        set
        {
            PlayerPrefs.SetInt("LevelHienTai", value);
        }
    }
}
