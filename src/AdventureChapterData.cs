/*
 * Holds adventure-mode settings as an asset: chapters made of levels, levels made of waves,
 * per-enemy settings, revive costs, scene info, and prefab and icon tables. Lookups run through
 * GetChapter, GetLevel and GetWave, which log an error and return null on an out-of-range index.
 * Most public getters then return a neutral default such as zero, false or WaveType.Normal.
 * GetEnemiesToSpawn splits a wave's random enemy count across the level's tier rules and draws
 * types from the current and earlier chapters. GetMiniBossesToSpawn draws from the current
 * chapter's enemies, converted to mini-boss types.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Adventure Chapter Data", menuName = "AdventureMode/Chapter Data")]
public class AdventureChapterData : ScriptableObject
{
	[System.Serializable]
	public class SceneInfo
	{
		public float zoom;
		public Vector4 bound;
	}

	[System.Serializable]
	public class EnemySetting
	{
		public EnemyType enemyType;
		public Vector2 heightLimit;
		public bool isMelee;
	}

	[System.Serializable]
	public class EnemyTier
	{
		public EnemyType enemy;

		/// <summary>
		/// The tier is matched against the AdventureLevelRule tier when spawn pools are built, and
		/// rules use it as the key in enemyCountOfTiers.
		/// </summary>
		[Range(1, MAX_TIER)]
		public int tier = 1;
	}

	[System.Serializable]
	public class AdventureLevelRule
	{
		/// <summary>
		/// This is the fraction of the wave's enemy count given to this tier, except for a level's
		/// last rule, which takes whatever is left.
		/// </summary>
		[Range(0, 1)]
		public float chance;

		[Range(1, MAX_TIER)]
		public int tier = 1;
	}

	[System.Serializable]
	public class AdventureWave
	{
		public WaveType waveType;
        /// <summary>
        /// x and y are both inclusive bounds, because the spawn code adds 1 to y before calling
        /// Random.Range with ints.
        /// </summary>
        public Vector2Int enemyCount;
		public float		timeLimit;
		public bool			isMiniBoss;
		/// <summary>
		/// This uses the same inclusive x to y range as enemyCount when GetMiniBossesToSpawn rolls
		/// the number of mini-bosses.
		/// </summary>
		public Vector2Int	miniBossCount;
		public bool			isBoss;
		public BossType		bossType;
	}

	[System.Serializable]
	public class AdventureLevel
	{
		public Vector3 levelPosition;
		public AdventureLevelRule[] rules;
		public AdventureWave[] waves;
	}

	[System.Serializable]
	public class AdventureChapter
	{
		public string name;
		public Sprite background;
		public int levelUnlock;
		public EnemyTier[] enemies;
		public AdventureLevel[] levels;
		[Range(0, 10)]
		public float scale;
	}

	public const int MAX_TIER = 4;

	/// <summary>
	/// Each entry is the gem cost of the revive with that 0-based number, so the array length is
	/// the number of revives offered.
	/// </summary>
	[SerializeField]
	private int[] revives;

	[SerializeField]
	private AdventureChapter[] chapters;
	public AdventureChapter[] Chapters { get => chapters; set => chapters = value; }
	[SerializeField]
	private EnemySetting[] settings;
	public EnemySetting[] Settings { get => settings; set => settings = value; }

	[Header("Screen Info")]
	[SerializeField]
	private SceneInfo normalSceneInfo;
	[SerializeField]
	private SceneInfo minibossSceneInfo;
	[SerializeField]
	private SceneInfo bossSceneInfo;

	[Header("Data")]
	[SerializeField]
	private Enemy[] enemies;
	[SerializeField]
	private MiniBossController[] miniBosses;
	[SerializeField]
	private BossController[] bosses;
	[SerializeField]
	private Sprite[] playerIcons;
	[SerializeField]
	private Sprite[] bossIcons;
	[SerializeField]
	private Sprite[] miniBossIcons;

	public int GetReviveNumber()
	{
		return revives.Length;
	}

	public int GetChapterCount()
	{
		return chapters.Length;
	}

	public int GetLevelCount(int chapter)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo == null)
			return 0;
		return chapterInfo.levels.Length;
	}

	public int GetWaveCount(int chapter, int level)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo == null)
			return 0;
		AdventureLevel levelInfo = GetLevel(chapterInfo, level);
		if (levelInfo == null)
			return 0;
		return levelInfo.waves.Length;
	}

	/// <summary>
	/// Levels are grouped in tens, so group 2 sums the waves of levels 20 to 29. The chapter must
	/// hold every level of the group.
	/// </summary>
	public int GetTotalWaveInGroupLevel(int chapter, int groupLevel)
	{
		if (GetChapter(chapter) == null)
			return 0;
		int totalWave = 0;
		for (int i = groupLevel * 10, max = (groupLevel + 1) * 10; i < max; ++i)
		{
			totalWave += GetLevel(GetChapter(chapter), i).waves.Length;
		}
		return totalWave;
	}

	public int GetReviveGem(int number)
	{
		if (number < 0 || number >= revives.Length)
		{
			Debug.LogErrorFormat("Revives {0} no exits.", number);
			return 0;
		}
		return revives[number];
	}

	public SceneInfo NormalSceneInfo { get { return normalSceneInfo; } }
	public SceneInfo MiniBossSceneInfo { get { return minibossSceneInfo; } }
	public SceneInfo BossSceneInfo { get { return bossSceneInfo; } }

	/// <summary>
	/// This does a linear search that returns the first entry whose type matches, or null when none
	/// does; GetMiniBoss and GetBoss work the same way.
	/// </summary>
	public Enemy GetEnemy(EnemyType enemyType)
	{
		foreach (Enemy enemyDataInfo in enemies)
		{
			if (enemyDataInfo.EType == enemyType)
				return enemyDataInfo;
		}
		return null;
	}

	public MiniBossController GetMiniBoss(MiniBossType miniBossType)
	{
		foreach (MiniBossController miniBossInfo in miniBosses)
		{
			if (miniBossInfo.MiniBossType == miniBossType)
				return miniBossInfo;
		}
		return null;
	}

	public BossController GetBoss(BossType bossType)
	{
		foreach (BossController bossInfo in bosses)
		{
			if (bossInfo.BossType == bossType)
				return bossInfo;
		}
		return null;
	}

	public Vector3 GetlevelPosition(int chapter, int level)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				return levelInfo.levelPosition;
			}
		}
		return Vector3.zero;
	}

	public Sprite GetPlayerIcon(int playerID)
	{
		if (playerID < 0 || playerID >= playerIcons.Length)
		{
			Debug.LogErrorFormat("Icon for player {0} no found.", playerID);
			return null;
		}
		return playerIcons[playerID];
	}

	public Sprite GetBossIcon(BossType bossType)
	{
		// The icon arrays are indexed by the enum's underlying integer, so their order must follow
		// the enum's value order.
		int id = System.Convert.ToInt32(bossType);
		if (id < 0 || id >= bossIcons.Length)
		{
			Debug.LogErrorFormat("Icon for boss {0} no found.", bossType);
			return null;
		}
		return bossIcons[id];
	}

	public Sprite GetMiniBossIcon(MiniBossType miniBossType)
	{
		int id = System.Convert.ToInt32(miniBossType);
		if (id < 0 || id >= miniBossIcons.Length)
		{
			Debug.LogErrorFormat("Icon for mini boss {0} no found.", miniBossType);
			return null;
		}
		return miniBossIcons[id];
	}

	public float GetChapterScale(int chapter)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			return chapterInfo.scale;
		}
		// A missing chapter falls back to scale 1 so callers that multiply by it leave sizes
		// unchanged.
		return 1f;
	}

	public string GetChapterName(int chapter)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			return chapterInfo.name;
		}
		return string.Empty;
	}

	public int GetLevelUnlock(int chapter)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			return chapterInfo.levelUnlock;
		}
		return 0;
	}

	public Sprite GetChapterBackground(int chapter)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			return chapterInfo.background;
		}
		return null;
	}

	/// <summary>
	/// Like the other wave getters below, this walks chapter, then level, then wave, and returns
	/// the default at the first missing step.
	/// </summary>
	public WaveType GetWaveType(int chapter, int level, int wave)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				AdventureWave waveInfo = GetWave(levelInfo, wave);
				if (waveInfo != null)
				{
					return waveInfo.waveType;
				}
			}
		}
		return WaveType.Normal;
	}

	public Vector2Int GetEnemyCountOfWave(int chapter, int level, int wave)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				AdventureWave waveInfo = GetWave(levelInfo, wave);
				if (waveInfo != null)
				{
					return waveInfo.enemyCount;
				}
			}
		}
		return Vector2Int.zero;
	}

	public Vector2Int GetMiniBossCountOfWave(int chapter, int level, int wave)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				AdventureWave waveInfo = GetWave(levelInfo, wave);
				if (waveInfo != null)
				{
					return waveInfo.miniBossCount;
				}
			}
		}
		return Vector2Int.zero;
	}

	public float GetTimeLimitOfWave(int chapter, int level, int wave)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				AdventureWave waveInfo = GetWave(levelInfo, wave);
				if (waveInfo != null)
				{
					return waveInfo.timeLimit;
				}
			}
		}
		return 0f;
	}

	public bool IsMiniBossWave(int chapter, int level, int wave)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				AdventureWave waveInfo = GetWave(levelInfo, wave);
				if (waveInfo != null)
				{
					return waveInfo.isMiniBoss;
				}
			}
		}
		return false;
	}

	public bool IsBossWave(int chapter, int level, int wave)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				AdventureWave waveInfo = GetWave(levelInfo, wave);
				if (waveInfo != null)
				{
					return waveInfo.isBoss;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The first setting for the type wins. Zero is returned when the type has no setting.
	/// </summary>
	public Vector2 GetHeightLimit(EnemyType enemyType)
	{
		foreach (EnemySetting setting in settings)
		{
			if (setting.enemyType == enemyType)
				return setting.heightLimit;
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Mini-bosses have no settings of their own. They reuse the setting of the paired enemy type
	/// from ToConvert.
	/// </summary>
	public Vector2 GetHeightLimit(MiniBossType miniBossType)
	{
		return GetHeightLimit(ToConvert(miniBossType));
	}

	public bool IsMelee(EnemyType enemyType)
	{
		foreach (EnemySetting setting in settings)
		{
			if (setting.enemyType == enemyType)
				return setting.isMelee;
		}
		return false;
	}

	public bool IsMelee(MiniBossType miniBossType)
	{
		return IsMelee(ToConvert(miniBossType));
	}

	/// <summary>
	/// These are scratch maps kept between calls and keyed by tier. Each spawn call overwrites only
	/// the tiers its rules name.
	/// </summary>
	private Dictionary<int, int> enemyCountOfTiers = new Dictionary<int, int>();
	private Dictionary<int, Vector2> chanceOfTiers = new Dictionary<int, Vector2>();

	/// <summary>
	/// This is an iterator, so nothing, including the random rolls and the writes to
	/// enemyCountOfTiers, runs until the caller enumerates it.
	/// </summary>
	public System.Collections.Generic.IEnumerable<EnemyType> GetEnemiesToSpawn(int chapter, int level, int wave)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				AdventureWave waveInfo = GetWave(levelInfo, wave);
				// Random.Range with ints excludes its upper bound, so the +1 makes y reachable; a
				// range of (3,5) yields 3, 4 or 5.
				int enemyCount = UnityEngine.Random.Range(waveInfo.enemyCount.x, waveInfo.enemyCount.y + 1);
				// The stored value acts as a percentage increase and reads as 0 when the key is
				// absent. Integer division truncates, so 20 enemies at 25 become 25, but 7 enemies
				// at 10 stay 7.
				var increaseFactor = PlayerPrefs.GetInt("RNGIllusion");
				if (increaseFactor != 0)
				{
					enemyCount += increaseFactor * enemyCount / 100;
				}
				int leftEnemyCount = enemyCount;
				for (int i = 0; i < levelInfo.rules.Length; ++i)
				{
					AdventureLevelRule rule = levelInfo.rules[i];
					int count = 0;
					// Giving the last rule the remainder makes the tier counts add up to the full
					// enemyCount.
					if (i == levelInfo.rules.Length - 1)
					{
						count = leftEnemyCount;
					}
					else
					{
						count = Mathf.RoundToInt(rule.chance * enemyCount);
					}
					// A tier gets at least one enemy while any remain, and never more than remain.
					// With 10 enemies and chances 0.02 then the last rule, the first rounds to 0,
					// is raised to 1, and the last gets 9.
					count = Mathf.Clamp(count, Mathf.Min(1, leftEnemyCount), leftEnemyCount);
					leftEnemyCount -= count;
					// If two rules share a tier, the later count overwrites the earlier one. Both
					// rules then read that same count in the loop below.
					enemyCountOfTiers[rule.tier] = count;
				}
				foreach (var rule in levelInfo.rules)
				{
					int count = enemyCountOfTiers[rule.tier];
					// When a tier gets exactly one enemy and the current chapter lists enemies of
					// that tier, the slot goes to one of this chapter's own enemies. Otherwise
					// each enemy is drawn from the cumulative pool.
					if (count == 1 && HasNewEnemy(chapterInfo, rule.tier))
					{
						var newEnemies = GetNewEnemies(chapterInfo, rule.tier);
						int randomIndex = UnityEngine.Random.Range(0, newEnemies.Count);
						yield return newEnemies[randomIndex];
                    }
					else
					{
						var enemies = GetAllEnemies(chapterInfo, rule.tier);
						for (int i = 0; i < count; ++i)
						{
							int randomIndex = UnityEngine.Random.Range(0, enemies.Count);
							yield return enemies[randomIndex];
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The pool is every enemy the current chapter lists, whatever its tier, converted one-to-one
	/// to mini-boss types. A type listed twice is twice as likely to be drawn.
	/// </summary>
	public System.Collections.Generic.IEnumerable<MiniBossType> GetMiniBossesToSpawn(int chapter, int level, int wave)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				AdventureWave waveInfo = GetWave(levelInfo, wave);
				List<EnemyType> newEMiniBosses = GetNewEnemies(chapterInfo);
				List<MiniBossType> newMiniBosses = new List<MiniBossType>(newEMiniBosses.Count);
				for (int i = 0; i < newEMiniBosses.Count; ++i)
				{
					newMiniBosses.Add(ToConvert(newEMiniBosses[i]));
				}
				int miniBossCount = UnityEngine.Random.Range(waveInfo.miniBossCount.x, waveInfo.miniBossCount.y + 1);
				for (int i = 0; i < miniBossCount; ++i)
				{
					int randomIndex = UnityEngine.Random.Range(0, newMiniBosses.Count);
					yield return newMiniBosses[randomIndex];
				}
			}
		}
	}

	public BossType GetBossToSpawn(int chapter, int level, int wave)
	{
		AdventureChapter chapterInfo = GetChapter(chapter);
		if (chapterInfo != null)
		{
			AdventureLevel levelInfo = GetLevel(chapterInfo, level);
			if (levelInfo != null)
			{
				AdventureWave waveInfo = GetWave(levelInfo, wave);
				return waveInfo.bossType;
			}
		}
		// Boss1 is the fallback when the chapter or level index is out of range.
		return BossType.Boss1;
	}

    private AdventureChapter GetChapter(int chapter)
	{
		if (chapter < 0 || chapter >= chapters.Length)
		{
			Debug.LogErrorFormat("Chapter {0} no exits.", chapter);
			return null;
		}
		return chapters[chapter];
	}

    /// <summary>
    /// This returns the first chapter whose name matches exactly, and logs an error and returns
    /// null when none does.
    /// </summary>
    private AdventureChapter GetChapter(string name)
    {
        for (int i = 0; i < chapters.Length; i++)
        {
            if (chapters[i].name == name)
                return chapters[i];
        }

		Debug.LogErrorFormat("Chapter {0} no exits.", name);
		return null;
	}

	private AdventureLevel GetLevel(AdventureChapter chapter, int level)
	{
		if (chapter != null)
		{
			if (level < 0 || level >= chapter.levels.Length)
			{
				Debug.LogErrorFormat("Level {0} no exits.", level);
				return null;
			}
			return chapter.levels[level];
		}
		return null;
	}

	private AdventureWave GetWave(AdventureLevel level, int wave)
	{
		if (level != null)
		{
			if (wave < 0 || wave >= level.waves.Length)
			{
				Debug.LogErrorFormat("Wave {0} no exits.", wave);
				return null;
			}
			return level.waves[wave];
		}
		return null;
	}

	/// <summary>
	/// This builds the pool from chapters 0 through the given one, keeping duplicates, so a type
	/// listed in several chapters is drawn more often. A chapter not found in the array contributes
	/// only its own enemies.
	/// </summary>
	private List<EnemyType> GetAllEnemies(AdventureChapter chapter, int tier)
	{
		List<EnemyType> enemies = new List<EnemyType>();
		int chapterIndex = GetIndexOfChapter(chapter);
		if (chapterIndex != -1)
		{
			for (int i = 0; i <= chapterIndex; ++i)
			{
				foreach (var enemyTier in chapters[i].enemies)
				{
					if (enemyTier.tier != tier)
						continue;
					enemies.Add(enemyTier.enemy);
				}
			}
		}
		else
		{
			Debug.LogErrorFormat("Chapter {0} no exits.", chapterIndex);
			foreach (var enemyTier in chapter.enemies)
			{
				if (enemyTier.tier != tier)
					continue;
				enemies.Add(enemyTier.enemy);
			}
		}
		return enemies;
	}

	/// <summary>
	/// Only this chapter's enemies of the tier are included, not those of earlier chapters.
	/// </summary>
	private List<EnemyType> GetNewEnemies(AdventureChapter chapter, int tier)
	{
		List<EnemyType> enemies = new List<EnemyType>();
		foreach (var enemyTier in chapter.enemies)
		{
			if (enemyTier.tier != tier)
				continue;
			enemies.Add(enemyTier.enemy);
		}
		return enemies;
	}

	private List<EnemyType> GetNewEnemies(AdventureChapter chapter)
	{
		List<EnemyType> enemies = new List<EnemyType>();
		foreach (var enemyTier in chapter.enemies)
		{
			enemies.Add(enemyTier.enemy);
		}
		return enemies;
	}

	private bool HasNewEnemy(AdventureChapter chapter, int tier)
	{
		foreach (var enemy in chapter.enemies)
		{
			if (enemy.tier == tier)
				return true;
		}
		return false;
	}

	/// <summary>
	/// This uses reference comparison, so it finds only the exact instance stored in chapters.
	/// </summary>
	private int GetIndexOfChapter(AdventureChapter chapter)
	{
		for (int i = 0; i < chapters.Length; ++i)
		{
			if (chapters[i] == chapter)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// The enum members are paired by number, and any value without a case falls back to Enemy1;
	/// the reverse overload falls back to MiniBoss1.
	/// </summary>
	public EnemyType ToConvert(MiniBossType miniBossType)
	{
		switch (miniBossType)
		{
			case MiniBossType.MiniBoss1: return EnemyType.Enemy1;
			case MiniBossType.MiniBoss2: return EnemyType.Enemy2;
			case MiniBossType.MiniBoss3: return EnemyType.Enemy3;
			case MiniBossType.MiniBoss4: return EnemyType.Enemy4;
			case MiniBossType.MiniBoss5: return EnemyType.Enemy5;
			case MiniBossType.MiniBoss6: return EnemyType.Enemy6;
			case MiniBossType.MiniBoss7: return EnemyType.Enemy7;
			case MiniBossType.MiniBoss8: return EnemyType.Enemy8;
			case MiniBossType.MiniBoss9: return EnemyType.Enemy9;
			case MiniBossType.MiniBoss10: return EnemyType.Enemy10;
			case MiniBossType.MiniBoss11: return EnemyType.Enemy11;
			case MiniBossType.MiniBoss12: return EnemyType.Enemy12;
			case MiniBossType.MiniBoss13: return EnemyType.Enemy13;
			case MiniBossType.MiniBoss14: return EnemyType.Enemy14;
		}
		return EnemyType.Enemy1;
	}

	public MiniBossType ToConvert(EnemyType enemyType)
	{
		switch (enemyType)
		{
			case EnemyType.Enemy1: return MiniBossType.MiniBoss1;
			case EnemyType.Enemy2: return MiniBossType.MiniBoss2;
			case EnemyType.Enemy3: return MiniBossType.MiniBoss3;
			case EnemyType.Enemy4: return MiniBossType.MiniBoss4;
			case EnemyType.Enemy5: return MiniBossType.MiniBoss5;
			case EnemyType.Enemy6: return MiniBossType.MiniBoss6;
			case EnemyType.Enemy7: return MiniBossType.MiniBoss7;
			case EnemyType.Enemy8: return MiniBossType.MiniBoss8;
			case EnemyType.Enemy9: return MiniBossType.MiniBoss9;
			case EnemyType.Enemy10: return MiniBossType.MiniBoss10;
			case EnemyType.Enemy11: return MiniBossType.MiniBoss11;
			case EnemyType.Enemy12: return MiniBossType.MiniBoss12;
			case EnemyType.Enemy13: return MiniBossType.MiniBoss13;
			case EnemyType.Enemy14: return MiniBossType.MiniBoss14;
		}
		return MiniBossType.MiniBoss1;
	}
}
