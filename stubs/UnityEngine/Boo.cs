// Stand-in for the Boo and UnityScript runtime helpers that Unity ships (not served by any
// registry): only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		public static string op_Addition(string lhs, string rhs) {
			return lhs + rhs;
		}

		public static string op_Addition(string lhs, object rhs) {
			return lhs + rhs;
		}

		public static float UnboxSingle(object value) {
			return Convert.ToSingle(value);
		}
	}
}

namespace UnityScript.Lang {
	public static class UnityRuntimeServices {
		public static IEnumerator GetEnumerator(object obj) {
			return ((IEnumerable)obj).GetEnumerator();
		}
	}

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
