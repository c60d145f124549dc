/*
 * Keeps the player's saved progress in static arrays and writes it through EncryptedPlayerPrefs.
 * init runs once, from the first Awake. It sizes the arrays from levelManager's counts, sets the
 * encryption keys, loads saved values, tops up first-level lives and unlocks level 1 in both
 * modes. Normal and hard mode each have their own level score, star and lives tables and a boss
 * score table, all indexed from 1 with slot 0 unused. A level or boss slot holds 0 when locked, 1
 * when unlocked without a score, and otherwise the best score, where a lower score replaces a
 * higher one.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

public class PlayerData : MonoBehaviour
{
    /// <summary>
    /// Language code, also read by bdViewerCam: 0 English, 1 French, 2 German, 3 Italian, 4
    /// Spanish.
    /// </summary>
    public static int language = 0;
    public static bool mute = false;
    public static int enemyKilled = 0;
    public static int blockDestroyed = 0;

    /// <summary>
    /// Per-level value: 0 locked, 1 unlocked but unscored, anything else the best score;
    /// isLevelUnlocked only tests for a value above 0.
    /// </summary>
    public static float[] progression;
    public static float[] progressionBosses;
    public static int[] stars;
    public static int[] lives;

    /// <summary>
    /// Set by the final normal-mode boss in setScoreLevel and stored as 1 or 0 under "hardMode".
    /// </summary>
    public static bool hardModeUnlocked;
    public static float[] progressionHM;
    public static float[] progressionBossesHM;
    public static int[] starsHM;
    public static int[] livesHM;

    /// <summary>
    /// Static, so it survives scene loads; lockAll clears it to force a full re-run of init.
    /// </summary>
    private static bool initialized = false;
    /// <summary>
    /// These defaults are replaced by levelManager's counts in init before any array is allocated.
    /// </summary>
    private static int nbLevels = 80;
    private static int nbBosses = 8;
    /// <summary>
    /// The lives given to the first level of each world by initLives, and to every level by
    /// unlockAll.
    /// </summary>
    private static int nbLives = 9;
    /// <summary>
    /// Chooses which set of tables setScoreLevel and the unlock, star and lives queries use.
    /// </summary>
    public static bool isHardMode = false;
    /// <summary>
    /// Passed to Application.targetFrameRate, where -1 means the platform's default rate.
    /// </summary>
    public static int targetFrameRate = -1;

    /// <summary>
    /// Maps an achievement id string to its stored completion value; filled by loadAchievements and
    /// saveAchievement.
    /// </summary>
    public static Hashtable achievements = new Hashtable();

    void Awake()
    {
        // Every PlayerData instance calls this, but the initialized flag makes all calls after the
        // first do nothing.
        init();
    }
    private static void init()
    {
        if (!initialized)
        {
            Application.targetFrameRate = targetFrameRate;

            // The counts must be read before allocation, because every array below is sized from
            // them.
            nbLevels = levelManager.numberOfLevels;
            nbBosses = levelManager.numberOfBosses;

            // One extra slot so levels and bosses can be indexed from 1; slot 0 is never read or
            // written.
            progression= new float[nbLevels+1];
            progressionBosses= new float[nbBosses+1];
            stars= new int[nbLevels+1];
            lives= new int[nbLevels+1];

            progressionHM= new float[nbLevels+1];
            progressionBossesHM= new float[nbBosses+1];
            starsHM= new int[nbLevels+1];
            livesHM= new int[nbLevels+1];

            PlayerPrefs.SetString("FreemiumBuy", "false");//indique que le premium n'a pas été acheté
            initialized = true;
            // The keys are set before loadProgression, so the first encrypted read already has
            // them in place.
            EncryptedPlayerPrefs.keys = new string[5];
            EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
            EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
            EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
            EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
            EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";
            // Load first so initLives only raises lives that are below the maximum, then saves the
            // merged result.
            loadProgression();
            initLives();
            // A fresh save has 0 here, so level 1 of each mode always starts playable.
            if (progression[1] == 0)
                progression[1] = 1; // debloque le niveau 1 par défaut
            if (progressionHM [1] == 0)
                progressionHM[1] = 1;
            // Overrides the value just loaded from "hardMode"; it runs after initLives has saved,
            // so this call does not store it.
            hardModeUnlocked = true;
        }
    }

    /// <summary>
    /// Raises lives to nbLives on levels 1, 11, 21, ... (i % 10 == 1) when they are lower, and sets
    /// hard-mode level 1 to nbLives outright; it then rewrites every table.
    /// </summary>
    private static void initLives()
    {
        for (int i = 1; i <= nbLevels; i++)
        {
            if (i % 10 == 1 && lives[i] < nbLives)
                lives[i] = nbLives;
        }
        livesHM[1] = nbLives;
        saveProgression();
    }
    /// <summary>
    /// Keys are built as "level" + number + suffix, e.g. "level7score"; stars and lives are read
    /// only when that level's score key exists, so unseen levels keep 0.
    /// </summary>
    private static void loadProgression()
    {
        for (int i = 1; i <= nbLevels; i++)
        {
            if (EncryptedPlayerPrefs.HasKey("level" + i + "score"))
            {
                progression[i] = EncryptedPlayerPrefs.GetFloat("level" + i + "score");
                stars[i] = EncryptedPlayerPrefs.GetInt("level" + i + "stars");
                lives[i] = EncryptedPlayerPrefs.GetInt("level" + i + "lives");
            }
        }

        for (int i = 1; i <= nbBosses; i++)
        {
            if (EncryptedPlayerPrefs.HasKey("boss" + i + "score"))
                progressionBosses[i] = EncryptedPlayerPrefs.GetFloat("boss" + i + "score");
        }

        for (int i = 1; i <= nbLevels; i++)
        {
            if (EncryptedPlayerPrefs.HasKey("levelHM" + i + "score"))
            {
                progressionHM[i] = EncryptedPlayerPrefs.GetFloat("levelHM" + i + "score");
                starsHM[i] = EncryptedPlayerPrefs.GetInt("levelHM" + i + "stars");
                livesHM[i] = EncryptedPlayerPrefs.GetInt("levelHM" + i + "lives");
            }
        }

        for (int i = 1; i <= nbBosses; i++)
        {
            if (EncryptedPlayerPrefs.HasKey("bossHM" + i + "score"))
                progressionBossesHM[i] = EncryptedPlayerPrefs.GetFloat("bossHM" + i + "score");
        }

        language = EncryptedPlayerPrefs.GetInt("Language");
        hardModeUnlocked = EncryptedPlayerPrefs.GetInt("hardMode")==1;
        mute = EncryptedPlayerPrefs.GetInt("mute")==1;

        enemyKilled = EncryptedPlayerPrefs.GetInt("enemyKilled");
        blockDestroyed = EncryptedPlayerPrefs.GetInt("blockDestroyed");
    }

    /// <summary>
    /// Writes every level and boss table for both modes plus the hard-mode and mute flags; language
    /// and the kill counters are saved by their own setters instead.
    /// </summary>
    private static void saveProgression()
    {
        for (int i = 1; i <= nbLevels; i++)
        {
            EncryptedPlayerPrefs.SetFloat("level" + i + "score", progression[i]);
            EncryptedPlayerPrefs.SetInt("level" + i + "stars", stars[i]);
            EncryptedPlayerPrefs.SetInt("level" + i + "lives", lives[i]);
        }
        for (int i = 1; i <= nbBosses; i++)
        {
            EncryptedPlayerPrefs.SetFloat("boss" + i + "score", progressionBosses[i]);
        }
        for (int i = 1; i <= nbLevels; i++)
        {
            EncryptedPlayerPrefs.SetFloat("levelHM" + i + "score", progressionHM[i]);
            EncryptedPlayerPrefs.SetInt("levelHM" + i + "stars", starsHM[i]);
            EncryptedPlayerPrefs.SetInt("levelHM" + i + "lives", livesHM[i]);
        }
        for (int i = 1; i <= nbBosses; i++)
        {
            EncryptedPlayerPrefs.SetFloat("bossHM" + i + "score", progressionBossesHM[i]);
        }
        EncryptedPlayerPrefs.SetInt("hardMode", hardModeUnlocked ? 1 : 0);
        EncryptedPlayerPrefs.SetInt("mute", mute ? 1 : 0);
    }

    /// <summary>
    /// Levels below 1000 are normal levels; 1000 and above are bosses, numbered level - 1000, so
    /// 1003 is boss 3.
    /// </summary>
    public static void setScoreLevel(int level, float score, int star, int live)
    {
        if (!isHardMode)
        {
            if (level < 1000)
            {
                // A positive score replaces 0 or the unlock marker 1, and later replaces only a
                // smaller value: stored 42.5 becomes 38, but stays at 42.5 for 50. A score of 0 is
                // ignored.
                if (score > 0 && (progression[level] <= 1 || score < progression[level]))
                {
                    progression[level] = score;
                    EncryptedPlayerPrefs.SetFloat("level" + level + "score", progression[level]);
                }

                // unlock next level
                if (level < nbLevels && level % 10 != 0)
                {
                    // Only a locked slot (0) is set to 1, so an existing score is kept; levels 10,
                    // 20, ... unlock nothing here, because the next world opens from its boss.
                    if (progression[level + 1] == 0)
                    {
                        progression[level + 1] = 1;
                        EncryptedPlayerPrefs.SetFloat("level" + (level + 1) + "score", 1);
                    }
                }

                // Stars and lives only rise; a worse result never lowers the stored best.
                if (star > stars[level])
                {
                    stars[level] = star;
                    EncryptedPlayerPrefs.SetInt("level" + level + "stars", stars[level]);
                }
                if (level <= nbLevels && live > lives[level])
                {
                    lives[level] = live;
                    EncryptedPlayerPrefs.SetInt("level" + level + "lives", lives[level]);
                }
                // Finishing the last level of a world unlocks its boss, e.g. level 20 opens boss
                // 2; this slot is written to storage by the saveProgression call at the end.
                if (level <= nbLevels && level % 10 == 0)
                {
                    if (progressionBosses[level / 10] == 0)
                        progressionBosses[level / 10] = 1;
                }
                
            }
            else
            {
                // The boss score follows the same rule as a level score: any positive score beats
                // 0 or 1, and after that only a smaller one wins.
                if (score > 0 && (progressionBosses[level - 1000] <= 1 || score < progressionBosses[level - 1000]))
                {
                    progressionBosses[level - 1000] = score;
                    EncryptedPlayerPrefs.SetFloat("boss" + (level - 1000) + "score", progressionBosses[level - 1000]);
                }
                
                // unlock first level of next world
                if (level - 1000 < nbBosses)
                {
                    // Boss 3 unlocks level 31 (3 * 10 + 1); the last boss, where level - 1000
                    // equals nbBosses, unlocks no level.
                    if (progression[(level - 1000) * 10+1] == 0)
                    {
                        progression[(level - 1000) * 10 + 1] = 1;
                        EncryptedPlayerPrefs.SetFloat("level" + ((level - 1000) * 10 + 1) + "score", 1);
                    }
                }
                // Beating the final normal boss is the in-game route to hard mode, opening its
                // level 1.
                if (!isHardMode && level - 1000 == nbBosses && !hardModeUnlocked)
                {
                    hardModeUnlocked = true;
                    progressionHM[1] = 1;
                }
            }
        }
        else
        {
            // Hard mode follows the same rules on the HM tables, but its final boss unlocks
            // nothing further.
            if (level < 1000)
            {
                if (score > 0 && (progressionHM[level] <= 1 || score < progressionHM[level]))
                {
                    progressionHM[level] = score;
                    EncryptedPlayerPrefs.SetFloat("levelHM" + level + "score", progressionHM[level]);
                }
                if (level < nbLevels && level % 10 != 0)
                {
                    if (progressionHM[level + 1] == 0)
                    {
                        progressionHM[level + 1] = 1;
                        EncryptedPlayerPrefs.SetFloat("levelHM" + (level + 1) + "score", 1);
                    }
                }
                if (star > starsHM[level])
                {
                    starsHM[level] = star;
                    EncryptedPlayerPrefs.SetInt("levelHM" + level + "stars", starsHM[level]);
                }
                if (level <= nbLevels && live > livesHM[level])
                {
                    livesHM[level] = live;
                    EncryptedPlayerPrefs.SetInt("levelHM" + level + "lives", livesHM[level]);
                }
                if (level <= nbLevels && level % 10 == 0)
                {
                    if (progressionBossesHM[level / 10] == 0)
                        progressionBossesHM[level / 10] = 1;
                }
            }
            else
            {
                if (score > 0 && (progressionBossesHM[level - 1000] <= 1 || score < progressionBossesHM[level - 1000]))
                {
                    progressionBossesHM[level - 1000] = score;
                    EncryptedPlayerPrefs.SetFloat("bossHM" + (level - 1000) + "score", progressionBossesHM[level - 1000]);
                }
                // unlock first level of next world
                if (level - 1000 < nbBosses)
                {
                    if (progressionHM[(level - 1000) * 10 + 1] == 0)
                    {
                        progressionHM[(level - 1000) * 10 + 1] = 1;
                        EncryptedPlayerPrefs.SetFloat("levelHM" + ((level - 1000) * 10 + 1) + "score", 1);
                    }
                }
            }
        }
        // Rewrites all tables, which also stores the boss unlock markers that were only set in
        // memory above.
        saveProgression();
    }

    /// <summary>
    /// Unlike setScoreLevel, this overwrites the lives even when the new value is lower. It stores
    /// only that one key, and the mode comes from the argument, not from isHardMode.
    /// </summary>
    public static void setPlayerLives(int level, int life, bool hardmode)
    {
        if (hardmode)
        {
            livesHM[level] = life;
            EncryptedPlayerPrefs.SetInt("levelHM" + level + "lives", livesHM[level]);
        }
        else
        {
            lives[level] = life;
            EncryptedPlayerPrefs.SetInt("level" + level + "lives", lives[level]);
        }
    }

    /// <summary>
    /// True for any slot above 0, so both the unlock marker 1 and a real score count as unlocked.
    /// </summary>
    public static bool isLevelUnlocked(int level)
    {
        if (isHardMode)
        {
            return progressionHM[level]>0;
        }
        else
        {
            return progression[level]>0;
        }
    }

    public static bool isBossUnlocked(int boss)
    {
        if (isHardMode)
        {
            return progressionBossesHM[boss] > 0;
        }
        else
        {
            return progressionBosses[boss] > 0;
        }
    }

    /// <summary>
    /// A world is unlocked when its first level is: world 3 checks level 21 (3 * 10 - 9).
    /// </summary>
    public static bool isWorldUnlocked(int world)
    {
        if (isHardMode)
        {
            return progressionHM[(world*10)-9] > 0;
        }
        else
        {
            return progression[(world * 10) - 9] > 0;
        }
    }

    /// <summary>
    /// Sums the stars of one world's levels. With 80 levels and 8 bosses the loop runs 10 times;
    /// world 2 reads levels 11 through 20.
    /// </summary>
    public static int getStarsForWorld(int worldNum)
    {
        int starsWorld = 0;
        for (int i = 0; i < levelManager.numberOfLevels / levelManager.numberOfBosses; i++)
        {
            if (isHardMode)
                starsWorld += starsHM[((worldNum - 1) * 10) + i + 1];
            else
                starsWorld += stars[((worldNum - 1) * 10) + i + 1];
        }
        return starsWorld;
    }

    public static int getStars(int level)
    {
        if (!isHardMode)
            return stars[level];
        else
            return starsHM[level];
    }
    
    public static int getLives(int level)
    {
        if (!isHardMode)
            return lives[level];
        else
            return livesHM[level];
    }

    /// <summary>
    /// Stores the flag at once, without waiting for the next saveProgression.
    /// </summary>
    public static void setMute(bool ismute)
    {
        mute = ismute;
        EncryptedPlayerPrefs.SetInt("mute", mute ? 1 : 0);
    }

    /// <summary>
    /// Writes storage under "Achievement" + id and updates the in-memory table; loadAchievements
    /// uses the enum name as id, so both only share a key when id matches that name.
    /// </summary>
    public static void saveAchievement(string id, int completion)
    {
        EncryptedPlayerPrefs.SetInt("Achievement" + id, completion);
        achievements[id] = completion;
    }

    /// <summary>
    /// Writes 0 only for achievements with no stored key, so existing progress is kept.
    /// </summary>
    public static void initAllAchievements()
    {
        foreach (Achievements.AchievementName a in System.Enum.GetValues(typeof(Achievements.AchievementName)))
        {
            if(!EncryptedPlayerPrefs.HasKey("Achievement"+a.ToString()))
                EncryptedPlayerPrefs.SetInt("Achievement" + a, 0);
        }
    }
    public static Hashtable getAchievements()
    {
        return achievements;
    }
    /// <summary>
    /// Fills the table keyed by each enum member's name from "Achievement" + that name.
    /// </summary>
    public static void loadAchievements()
    {
        foreach (Achievements.AchievementName a in System.Enum.GetValues(typeof(Achievements.AchievementName)))
        {
            achievements[a.ToString()] = EncryptedPlayerPrefs.GetInt("Achievement" + a.ToString());
        }
    }

    /// <summary>
    /// Adds to the running total and stores it at once, so the count survives without a later save.
    /// </summary>
    public static void addEnemyKilled(int number)
    {
        enemyKilled += number;
        EncryptedPlayerPrefs.SetInt("enemyKilled", enemyKilled);
    }

    public static int getEnemyKilled()
    {
        return enemyKilled;
    }
    public static void addBlockDestroyed(int number)
    {
        blockDestroyed += number;
        EncryptedPlayerPrefs.SetInt("blockDestroyed", blockDestroyed);
    }

    public static int getBlockDestroyed()
    {
        return blockDestroyed;
    }

    /// <summary>
    /// Stores the code immediately; see the language field for which number means which language.
    /// </summary>
    public static void saveLanguage(int l)
    {
        language = l;
        EncryptedPlayerPrefs.SetInt("Language", l);
    }

    /// <summary>
    /// Normal mode only: every level gets score 10, 1 star and full lives, and every boss gets
    /// score 10. It saves, then loads the "Menus" scene.
    /// </summary>
    public static void unlockAll()
    {
        for (int i = 1; i <= nbLevels; i++)
        {
            progression[i] = 10;
            stars[i] = 1;
            lives[i] = nbLives;
            EncryptedPlayerPrefs.SetFloat("level" + i + "score", progression[i]);
            EncryptedPlayerPrefs.SetInt("level" + i + "stars", stars[i]);
            EncryptedPlayerPrefs.SetInt("level" + i + "lives", lives[i]);
        }
        for (int i = 1; i <= nbBosses; i++)
        {
            progressionBosses[i] = 10;
            EncryptedPlayerPrefs.SetFloat("boss" + i + "score", progressionBosses[i]);
        }
        saveProgression();
        Application.LoadLevel("Menus");
    }

    /// <summary>
    /// Zeroes both modes in memory and stores the zeros. Clearing initialized makes init run again,
    /// which rebuilds the arrays, reloads them and then re-unlocks level 1 and restores the
    /// first-level lives.
    /// </summary>
    public static void lockAll()
    {
        for (int i = 1; i <= nbLevels; i++)
        {
            progression[i] = 0;
            stars[i] = 0;
            lives[i] = 0;
            EncryptedPlayerPrefs.SetFloat("level" + i + "score", progression[i]);
            EncryptedPlayerPrefs.SetInt("level" + i + "stars", stars[i]);
            EncryptedPlayerPrefs.SetInt("level" + i + "lives", lives[i]);
            progressionHM[i] = 0;
            starsHM[i] = 0;
            livesHM[i] = 0;
        }
        for (int i = 1; i <= nbBosses; i++)
        {
            progressionBosses[i] = 0;
            EncryptedPlayerPrefs.SetFloat("boss" + i + "score", progressionBosses[i]);
            progressionBossesHM[i] = 0;
        }
        saveProgression();
        initialized = false;
        init();
    }

    /// <summary>
    /// Logs every level and boss entry of both modes to the console, one line each.
    /// </summary>
    public static void debugSaves()
    {
        for (int i = 1; i <= nbLevels; i++)
        {
            Debug.Log("Level "+i+" score :  " + progression[i] +" stars : "+stars[i]+" lives : "+lives[i]);
        }

        for (int i = 1; i <= nbBosses; i++)
        {
            Debug.Log("Boss " + i + " score :  " + progressionBosses[i]);
        }

        for (int i = 1; i <= nbLevels; i++)
        {
            Debug.Log("LevelHM " + i + " score :  " + progressionHM[i] + " stars : " + starsHM[i] + " lives : " + livesHM[i]);
        }

        for (int i = 1; i <= nbBosses; i++)
        {
            Debug.Log("BossHM " + i + " score :  " + progressionBossesHM[i]);
        }
    }
}
