/*
 * Keeps the player's local PlayerPrefs data in step with a backend after a Facebook login, using
 * hashes to choose between uploading, downloading, resetting or raising a conflict. LoginWithFB
 * builds the access key and branches on the stored Facebook id: for the same account it downloads
 * both server hashes and CheckDataSync compares them with the locally stored ones, while an
 * account change or first login downloads only the save hash and reacts in its callback. Progress
 * is built from the per-level score and star keys, and the save from the boost, gem and no-ads
 * keys. After each successful upload or download, the hash of that data is stored under the
 * current Facebook id. Friends and leaderboard lists are filled from downloaded friends progress,
 * using the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameBackend;
using UnityEngine;

public static class GameDataManager
{
    /// <summary>
    /// Raised when the server and local hashes differ, or when a first login finds both a server
    /// save and local progress; listeners decide which copy wins.
    /// </summary>
    public static event Action DataConflict;
    public static event Action ContinueOrBeginFromStart;

    /// <summary>
    /// Built in LoginWithFB and passed to every server request here, so it is null for any request
    /// made before a login.
    /// </summary>
    private static AccessKey key;

    /// <summary>
    /// An empty value means the hash has not arrived yet. Both are cleared before each same-account
    /// login so values from an earlier login cannot trigger a comparison.
    /// </summary>
    private static string saveHashFromServer;
    private static string progressHashFromServer;

    static GameDataManager()
    {
        saveHashFromServer = string.Empty;
        progressHashFromServer = string.Empty;
        // Persisted so that a later launch can tell a repeat login from an account switch or a
        // first login.
        facebookID = PlayerPrefs.GetString("FacebookId", string.Empty);
    }

    private static string facebookID;
    private static string FacebookId
    {
        get { return facebookID;}
        // Writes through to PlayerPrefs so the id survives restarts.
        set
        {
            facebookID = value;
            PlayerPrefs.SetString("FacebookId", facebookID);
        }
    }

    public static void LoginWithFB(string facebookId, string acaseToken)
    {
        NetworkManager.THIS.IsLoggedIn = true;

        key = new AccessKey(facebookId, acaseToken, Application.identifier);
        // The branch must be chosen before FacebookId is overwritten at the end of this method.
        // For example, stored "A" and login "A" compares hashes, stored "A" and login "B" is an
        // account change, and an empty stored id is a first login.
        if (FacebookId == facebookId)
        {
            Debug.Log("Another login with same account");

            progressHashFromServer = string.Empty;
            saveHashFromServer = string.Empty;
			
            // Both requests run; each callback calls CheckDataSync, which waits until both hashes
            // are present, so the order of arrival does not matter.
            Data.Instance.DownloadProgressHash(key, GetProgressHashCallback);
            Data.Instance.DownloadSaveHash(key, GetSaveHashCallback);
        }
        else if(FacebookId != facebookId && FacebookId != string.Empty)
        {
            Debug.Log("Change account login");
            Data.Instance.DownloadSaveHash(key, ChangeAccountCallback); 
        }
        else
        {
            Debug.Log("First login with FB");
            Data.Instance.DownloadSaveHash(key, FirstLoginFBCallback);
        }

        FacebookId = facebookId;
    }

    private static void GetProgressHashCallback(LoadingError error)
    {
        if (error == LoadingError.noError)
        {
            progressHashFromServer = Data.Instance.userProgressHash;
            CheckDataSync();
        }
        else
        {
            Debug.Log("GetProgressHash Error: " + error);
        }
    }

    private static void GetSaveHashCallback(LoadingError error)
    {
        if (error == LoadingError.noError)
        {
            saveHashFromServer = Data.Instance.userSaveHash;
            CheckDataSync();
        }
        else
        {
            Debug.Log("GetSaveHash Error: " + error);
        }
    }

    private static void CheckDataSync()
    {
        // Returns until both hash callbacks have succeeded. A failed download leaves its hash
        // empty, so no sync or conflict follows.
        if (progressHashFromServer == string.Empty || saveHashFromServer == string.Empty)
            return;
		
        // Local hashes are written only after a successful upload or download for this id. A
        // device that never synced has empty hashes, which never equal the non-empty server
        // hashes, so it goes down the conflict path.
        string saveHash = GetUserSaveHash(FacebookId);
        string progressHash = GetUserProgressHash(FacebookId);
		
		
        if (progressHashFromServer != progressHash || saveHashFromServer != saveHash)
        {
            Debug.Log("Diferebt saves on the server and on the client. Raise data conflict");
            OnDataConflict();
        }
        else
        {
            Debug.Log("Another login with same account. Save progress to server"); 
            // Matching hashes mean neither side changed since the last sync, so the current local
            // data is pushed.
            SaveUserProgress();
            SaveUserSave();
        }
    }

    private static void ChangeAccountCallback(LoadingError error)
    {
        if (error == LoadingError.noError)
        {
            Debug.Log("User exist. Get user data from srver");
            // The server copy replaces local data for the new account; other errors leave local
            // data untouched.
            GetUserSaveFromServer();
            GetUserProgressFromServer();
        }
        else if(error == LoadingError.noUserExist)
        {
            BeginGameFromStart();
        }
        else if (error != LoadingError.noError)
        {
            Debug.Log("Error download save hashes");
        }
    }

    private static void FirstLoginFBCallback(LoadingError error)
    {
        if (error == LoadingError.noError)
        {
            // Local progress counts as present if level 1 has a score or there are more than the 5
            // starting gems that BeginGameFromStart grants. A fresh player with 5 gems and no
            // "Score1" key takes the server data without a conflict.
            if(PlayerPrefs.HasKey("Score" + 1) || InitScript.Gems > 5) 
            {
                Debug.Log("User exist. Raise data conflict");
                OnDataConflict();
            }
			
            else
            {
                Debug.Log("User save exist on server and have no progress in current game. Load data from server");
                GetUserSaveFromServer();
                GetUserProgressFromServer();  
            }
        }
        else if(error == LoadingError.noUserExist)
        {
            Debug.Log("User not exist. Save current progress to server");
            // With no server user, the local data becomes that user's first upload.
            SaveUserProgress();
            SaveUserSave();
        }
        else if(error != LoadingError.noError)
        {
            Debug.Log("Error download save hashes");
        }

    }
	
    public static void GetFriends(List<string> friendIds)
    {
        Data.Instance.DownloadFriendsProgress(key, friendIds, GetFriendsCallback);   
    }

    private static void GetFriendsCallback(LoadingError error)
    {
        if (error == LoadingError.noError)
        {
            Debug.Log("Get friends progress callback");
			
            // The current player is added to Friends, followed by one entry per id in the
            // downloaded progress; names missing from FriendNames stay null.
            FacebookManager.Friends.Add(FacebookManager.THIS.GetCurrentUserAsFriend());
			
            foreach (string id in Data.Instance.friendsProgress.Keys)
            {
                UserProgress progress;
                Data.Instance.friendsProgress.TryGetValue(id, out progress);
                string facebookName;
                FacebookManager.FriendNames.TryGetValue(id, out facebookName);


                FriendData friends = new FriendData
                {
                    FacebookID = id,
                    userID = id,
                    level = progress.lastOpenLevel,
                    Name = facebookName
                };

                                
                FacebookManager.Friends.Add(friends);
            }
			
            // Pictures and the map are triggered only after the list is complete.
            FacebookManager.THIS.GetFriendsPicture();
            NetworkManager.FriendsOnMapLoaded();
        }
        else
        {
            Debug.Log("Get friends Error: " + error);
        }
    }

    public static void GetLeadboardOnLevel()
    {
        // Uses every entry in Friends, including the current player added by GetFriendsCallback.
        List<string> friendsIds = FacebookManager.Friends.Select(f => f.FacebookID).ToList();
        Debug.Log("Get leaderboard friends count: " + friendsIds.Count);
        Data.Instance.DownloadFriendsProgress(key, friendsIds, GetLeadboardCallback);
    }

    private static void GetLeadboardCallback(LoadingError error)
    {
        if (error == LoadingError.noError)
        {
            // "OpenedLevel" is a 1-based level number, read as list index lastOpenLevel - 1. For
            // example, with OpenedLevel 3, a friend needs at least 3 levels, and levels[2].score
            // is used.
            int lastOpenLevel = PlayerPrefs.GetInt("OpenedLevel");
            NetworkManager.leadboardList.Clear();

            Debug.Log("Get leaderboard callback friends count: " + Data.Instance.friendsProgress.Keys.Count);
            foreach(string id in Data.Instance.friendsProgress.Keys)
            {
                UserProgress progress;
                Data.Instance.friendsProgress.TryGetValue(id, out progress);

                LeadboardPlayerData userData = new LeadboardPlayerData();
				
                FriendData friendData = FacebookManager.Friends.Find(bk => bk.FacebookID == id);
                // Ids that are not in Friends, or that have too few levels, are still added as
                // empty entries.
                if (friendData != null && progress.levels.Count >= lastOpenLevel)
                {
                    userData.friendData = friendData;
                    userData.picture = friendData.picture;
                    userData.userID = id;
                    userData.score = progress.levels[lastOpenLevel - 1].score;
                    userData.Name = friendData.Name;
                }

                NetworkManager.leadboardList.Add(userData);
            }

            // If the player's own id was not in the downloaded progress, they are appended with
            // their local score for the opened level.
            if (NetworkManager.leadboardList.SingleOrDefault(f => f.userID == FacebookId) == null)
            {
                Debug.Log("Plyer not in leaderboard list");
                FriendData friendData = FacebookManager.Friends.Find(bk => bk.FacebookID == FacebookId);
                LeadboardPlayerData userData = new LeadboardPlayerData();
                if (friendData != null)
                {
                    userData.friendData = friendData;
                    userData.picture = friendData.picture;
                    userData.userID = FacebookId;
                    userData.score = PlayerPrefs.GetInt("Score" + lastOpenLevel);
                    userData.Name = friendData.Name;
                }

                NetworkManager.leadboardList.Add(userData);
				
                return;
            }
        }
        else
        {
            Debug.Log("Load Leadboard Error: " + error);
        }
    }

    public static void SaveUserProgress()
    {
        // The callback gets this same object, so the stored hash describes exactly what was sent.
        UserProgress currentProgress = CreatUserProgressObject();
        // The hash is taken in the callback from the progress that was uploaded.
        Data.Instance.UploadProgress(currentProgress, key, error => SaveUserProgressCallback(error, currentProgress));
    }

    private static void SaveUserProgressCallback(LoadingError error, UserProgress currentProgress)
    {
        if (error == LoadingError.noError)
        {
            // The hash is stored only on success, so the local hash always matches something the
            // server accepted.
            string progressHash = Data.Instance.GetProgressHash(currentProgress);
            SetUserProgressHash(FacebookId, progressHash);
        }
        else
        {
            Debug.Log(" SaveUserProgress error: " + error);
        }
    }

    public static void GetUserProgressFromServer()
    {
        Data.Instance.DownloadProgress(key, GetUserProgressCallback);
    }

    private static void GetUserProgressCallback(LoadingError error)
    {
        if (error == LoadingError.noError)
        {
            // Clearing first removes levels beyond the server's count. It reads the latest reached
            // level from LevelsMap, so it must run before LevelsMap is reset.
            CleenUserProgressData();
            WriteUserProgresData(Data.Instance.userProgress);
            string progressHash = Data.Instance.GetProgressHash(Data.Instance.userProgress);
            SetUserProgressHash(FacebookId, progressHash);
            LevelsMap._instance.Reset();
            Debug.Log("Get progress success. Levels count: " + Data.Instance.userProgress.levels.Count);
        }
        else
        {
            Debug.Log("Get progress failed");
        }

    }

    private static void CleenUserProgressData()
    {
        int lastReachLevel = LevelsMap._instance.GetLastestReachedLevel();
		
        // Deletes levels 1 through the latest reached. For example, a value of 4 deletes Level.001
        // to Level.004 StarsCount and Score1 to Score4.
        for(int i = 1; i <= lastReachLevel; i++)
        {
            PlayerPrefs.DeleteKey(string.Format("Level.{0:000}.StarsCount", i));
            PlayerPrefs.DeleteKey("Score" + i);
        }
    }

    private static void WriteUserProgresData(UserProgress userProgress)
    {
        for (int i = 0; i < userProgress.levels.Count; i++)
        {
            // List index i is stored as level i + 1, so levels[0] becomes "Score1" and
            // "Level.001.StarsCount"; this relies on the list starting at level 1 with no gaps.
            PlayerPrefs.SetInt(string.Format("Level.{0:000}.StarsCount", i + 1), userProgress.levels[i].stars);
            PlayerPrefs.SetInt("Score" + (i + 1), userProgress.levels[i].score);
        }
    }

    private static UserProgress CreatUserProgressObject()
    {
        int lastReachLevel = 1;

        List<LevelData> levels = new List<LevelData>();
        // Scans until the first missing "Score" key, up to level 999. With Score1 to Score3
        // present and Score4 missing, this gives 3 levels and lastOpenLevel 3. With no scores it
        // gives an empty list and lastOpenLevel 1.
        for (int i = 1; i < 1000; i++)
        {
            if (PlayerPrefs.HasKey("Score" + i))
            {
                LevelData level = new LevelData
                {
                    number = i,
                    score = PlayerPrefs.GetInt("Score" + i),
                    stars = PlayerPrefs.GetInt(string.Format("Level.{0:000}.StarsCount", i)),
                };
                levels.Add(level);
                lastReachLevel = i;
            }
            else
            {
                break;
            }
        }
        UserProgress userProgress = new UserProgress
        {
            levels = levels,
            lastOpenLevel = lastReachLevel
        };
        return userProgress;
    }

    private static string GetUserProgressHash(string facebookId)
    {
        // Hashes are kept per Facebook id, so after an account switch the hashes of another
        // account are never compared.
        return PlayerPrefs.GetString("UserProgressHash." + facebookId, string.Empty);
    }

    private static void SetUserProgressHash(string facebookId, string userProgressHas)
    {
        Debug.Log("Save user progress hash: " + userProgressHas);
        PlayerPrefs.SetString("UserProgressHash." + facebookId, userProgressHas);
    }

    public static void SaveUserSave()
    {
        UserSave currrentSave = CreateUserSaveObject();
        Data.Instance.UploadSave(currrentSave, key, error => SaveUserSaveCallback(error, currrentSave));
    }

    private static void SaveUserSaveCallback(LoadingError error, UserSave currentSave)
    {
        if (error == LoadingError.noError)
        {
            string saveHash = Data.Instance.GetSaveHash(currentSave);
            SetUserSaveHash(FacebookId, saveHash);
        }
        else
        {
            // A failed save upload logs the user out of Facebook, whereas a failed progress upload
            // is only logged.
            LogoutFacebook();
        }
    }

    public static void GetUserSaveFromServer()
    {
        Data.Instance.DownloadSave(key, DownloadSaveCallback);
    }


    private static void DownloadSaveCallback(LoadingError error)
    {
        if (error == LoadingError.noError)
        {
            // Local save keys are cleared, then rewritten from the server copy, and the hash of
            // that copy is stored.
            CleenUserSaveData();
            WriteUserSaveData(Data.Instance.userSave);
            string saveHash = Data.Instance.GetSaveHash(Data.Instance.userSave);
            SetUserSaveHash(FacebookId, saveHash);
            Debug.Log("Get save success");
        }
        else
        {
            Debug.Log("Get save failed");
        }
    }

    private static void CleenUserSaveData()
    {
        // Deletes one key per BoostType name, which are the same names used as keys when the save
        // is written and read.
        foreach (string value in Enum.GetNames(typeof(BoostType)))
        {
            PlayerPrefs.DeleteKey(value);
        }

        PlayerPrefs.DeleteKey("Gems");
        PlayerPrefs.DeleteKey("NoAdsPurchaseDone");
    }

    private static void WriteUserSaveData(UserSave userSave)
    {
        PlayerPrefs.SetInt(BoostType.ExtraMoves.ToString(), Data.Instance.userSave.bonus1Count);
        PlayerPrefs.SetInt(BoostType.Packages.ToString(), Data.Instance.userSave.bonus2Count);
        PlayerPrefs.SetInt(BoostType.Stripes.ToString(), Data.Instance.userSave.bonus3Count);
        PlayerPrefs.SetInt(BoostType.ExtraTime.ToString(), Data.Instance.userSave.bonus4Count);
        PlayerPrefs.SetInt(BoostType.Bomb.ToString(), Data.Instance.userSave.bonus5Count);
        PlayerPrefs.SetInt(BoostType.Colorful_bomb.ToString(), Data.Instance.userSave.bonus6Count);
        PlayerPrefs.SetInt(BoostType.Hand.ToString(), Data.Instance.userSave.bonus7Count);
        PlayerPrefs.SetInt(BoostType.Random_color.ToString(), Data.Instance.userSave.bonus8Count);
        // Gems go through InitScript.SetGems, while CreateUserSaveObject reads them back from the
        // "Gems" key.
        InitScript.Instance.SetGems(Data.Instance.userSave.gemsCount);
        // The flag is stored as 1 or 0, and CreateUserSaveObject treats only 1 as true.
        PlayerPrefs.SetInt("NoAdsPurchaseDone", Convert.ToInt32(userSave.noAdsPurchaseDone));
    }

    private static UserSave CreateUserSaveObject()
    {
        UserSave userSave = new UserSave
        {
            bonus1Count = PlayerPrefs.GetInt("" + BoostType.ExtraMoves),
            bonus2Count = PlayerPrefs.GetInt("" + BoostType.Packages),
            bonus3Count = PlayerPrefs.GetInt("" + BoostType.Stripes),
            bonus4Count = PlayerPrefs.GetInt("" + BoostType.ExtraTime),
            bonus5Count = PlayerPrefs.GetInt("" + BoostType.Bomb),
            bonus6Count = PlayerPrefs.GetInt("" + BoostType.Colorful_bomb),
            bonus7Count = PlayerPrefs.GetInt("" + BoostType.Hand),
            bonus8Count = PlayerPrefs.GetInt("" + BoostType.Random_color),
            gemsCount = PlayerPrefs.GetInt("Gems"),
            noAdsPurchaseDone = (PlayerPrefs.GetInt("NoAdsPurchaseDone", 0) == 1)
        };
        return userSave;
    }


    private static string GetUserSaveHash(string facebookId)
    {
        return PlayerPrefs.GetString("UserSaveHash." + facebookId, string.Empty);
    }

    private static void SetUserSaveHash(string facebookId, string userSaveHash)
    {
        PlayerPrefs.SetString("UserSaveHash." + facebookId, userSaveHash);
    }



    private static void OnDataConflict()
    {
        // The event is invoked only when it has listeners.
        if (DataConflict != null)
        {
            DataConflict();
        }
    }

    private static void OnContinueOrBeginFromStart()
    {
        if (ContinueOrBeginFromStart != null)
        {
            ContinueOrBeginFromStart();
        }
    }

    private static void LogoutFacebook()
    {
        FacebookManager.THIS.CallFBLogout();
    }

    /// <summary>
    /// Clears local progress and save data, gives the starting 5 gems, and resets the map. It then
    /// uploads this fresh state so the stored hashes match the server.
    /// </summary>
    public static void BeginGameFromStart()
    {
        CleenUserProgressData();
        CleenUserSaveData();

        InitScript.Instance.SetGems(5);
        LevelsMap._instance.Reset();

        SaveUserProgress();
        SaveUserSave();
    }
}
