/*
 * The constructor parses the JSON once. "ints" becomes a name-to-number map. Every other top-level
 * property whose name matches a class in this namespace has its rows turned into that class and
 * stored by their "id". Rows from all tables share one id map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Zenmetor.ContractKiller3.Model
{
	public interface IReference
	{
		T Get<T>(string id) where T : class;
		T Find<T>(string id) where T : class;
		List<T> GetAll<T>();
		int GetInt(string key);
	}

	/// <summary>
	/// The reference data: each table of the file is named after the ref class of its rows, and
	/// "ints" holds the named numbers.
	/// </summary>
	public class Reference : IReference
	{
		private readonly Dictionary<string, object> _refs = new Dictionary<string, object>();
		private readonly Dictionary<string, int> _ints;

		public Reference(string json)
		{
			JObject data = JObject.Parse(json);
			_ints = data["ints"].ToObject<Dictionary<string, int>>();
			// "ints" is walked as a table too, but no class carries that name, so it is skipped. A
			// missing "ints" makes the line above throw.
			foreach (JProperty table in data.Properties())
			{
				Type type = typeof(Reference).Assembly.GetType(typeof(Reference).Namespace + "." + table.Name);
				if (type == null)
					continue;
				foreach (JToken row in table.Value)
					_refs[(string)row["id"]] = row.ToObject(type);
			}
		}

		public T Get<T>(string id) where T : class
		{
			T found = Find<T>(id);
			if (found == null)
				Debug.LogError(string.Format("Reference: no {0} with id {1}", typeof(T).Name, id));
			return found;
		}

		public T Find<T>(string id) where T : class
		{
			object found;
			// A null id, an unknown id, or a row of another type all give null. Get adds an error
			// log on top of this.
			return id != null && _refs.TryGetValue(id, out found) ? found as T : null;
		}

		public List<T> GetAll<T>()
		{
			// OfType includes subclasses, so GetAll<UpgradeRef>() also returns every
			// WeaponUpgradeRef.
			return _refs.Values.OfType<T>().ToList();
		}

		public int GetInt(string key)
		{
			// A missing key throws KeyNotFoundException.
			return _ints[key];
		}
	}
}
