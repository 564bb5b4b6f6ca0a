// Stand-in for UnityScript's Array, from the runtime that Unity ships (not served by any
// registry): only what the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang {
	public class Array : IEnumerable {
		readonly List<object> items = new List<object>();

		public void Add(object value) {
			items.Add(value);
		}

		public int length {
			get { return items.Count; }
			set { items.RemoveRange(value, items.Count - value); }
		}

		public IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}
	}
}
