/*
 * Loads every table listed in Tables from its JSON resource the first time Instance is read, keyed
 * by type name. Typed lists and lookups are then served from that cache, and each query copies the
 * table into a new list of T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// The master tables, one JSON file a table in Resources/Masters, loaded on first use.
/// </summary>
public class Masters
{
	static readonly Type[] Tables = { typeof(CardMaster), typeof(CardPackMaster), typeof(CardAwakenMaster), typeof(DungeonMaster), typeof(DungeonStateMaster), typeof(QuestMaster), typeof(EnemyMaster) };
	static Masters mInstance;
	/// <summary>
	/// LitJson's generic ToObject that takes a string, found once so that each table type can be
	/// filled through reflection.
	/// </summary>
	static readonly System.Reflection.MethodInfo ToObjectOfString = typeof(JsonMapper).GetMethods().First(m => m.Name == "ToObject" && m.IsGenericMethod && m.GetParameters()[0].ParameterType == typeof(string));

	public Dictionary<string, List<MasterBase>> AllMasterList = new Dictionary<string, List<MasterBase>>();

	public static Masters Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new Masters();
				foreach (Type t in Tables)
				{
					string json = Resources.Load<TextAsset>("Masters/" + t.Name).text;
					// For DungeonMaster, for example, this calls
					// ToObject<List<DungeonMaster>>(json).
					var rows = (System.Collections.IList)ToObjectOfString.MakeGenericMethod(typeof(List<>).MakeGenericType(t)).Invoke(null, new object[] { json });
					mInstance.AllMasterList[t.Name] = rows.Cast<MasterBase>().ToList();
				}
			}
			return mInstance;
		}
	}

	public static List<T> GetAll<T>() where T : MasterBase
	{
		// A type missing from Tables has no entry, so this throws KeyNotFoundException.
		return Instance.AllMasterList[typeof(T).Name].Cast<T>().ToList();
	}

	public static List<T> GetByCond<T>(Func<T, bool> cond) where T : MasterBase
	{
		return GetAll<T>().Where(cond).ToList();
	}

	public static T GetOneByCond<T>(Func<T, bool> cond) where T : MasterBase
	{
		return GetAll<T>().FirstOrDefault(cond);
	}

	/// <summary>
	/// The first row; with shuffled, the first of the rows in random order.
	/// </summary>
	public static T GetFirst<T>(bool shuffled) where T : MasterBase
	{
		List<T> list = GetAll<T>();
		// The integer Random.Range excludes its max, so any index from 0 to Count-1 can come up.
		// An empty table throws when shuffled and gives null otherwise.
		return shuffled ? list[UnityEngine.Random.Range(0, list.Count)] : list.FirstOrDefault();
	}
}
