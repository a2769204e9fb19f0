// Stand-in for the runtime helpers that Unity's UnityScript compiler leaves in converted code
// (UnityScript.Lang, Boo.Lang.Runtime): not their code, only the members mark_sys calls.
using System;
using System.Collections;

namespace UnityScript.Lang {
	public static class Extensions {
		public static int get_length(Array array) => array.Length;
	}

	public static class UnityRuntimeServices {
		public static IEnumerator GetEnumerator(object obj) => ((IEnumerable)obj).GetEnumerator();
		// Writes a loop's value back to its collection; there is nothing to write for references.
		public static void Update(IEnumerator e, object value) { }
	}
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		public static object Coerce(object value, Type to_type) => Convert.ChangeType(value, to_type);
	}
}
