using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GenericExtension {
	static BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.SetField;


	/// <summary>
	/// Copies the values of this object to the temp.
	/// </summary>
	/// <param name="_t">T.</param>
	public static void CopyToTemp<T>(this T _t) {			
		// Fields marked Uncopyable are left out of the copy.
		IEnumerable<FieldInfo> fieldInfo = _t.GetType().GetFields(flags).Where(r => r.GetCustomAttributes(typeof(UncopyableAttribute), false).Length == 0);
		FieldInfoHolder.TempFieldInfo = fieldInfo.ToArray();
		// Only a UnityEngine.Object is kept as the source; any other type becomes null.
		FieldInfoHolder.Object = _t as Object;
	}

	/// <summary>
	/// Copies the values from the fieldInfo to those of this object.
	/// </summary>
	/// <param name="_t">T.</param>
	public static void CopyFromTemp<T>(this T _t) {
		FieldInfo[] fieldInfo = FieldInfoHolder.TempFieldInfo;
		Object origin = FieldInfoHolder.Object;

		for(int i = 0; i < fieldInfo.Length; i++){
			FieldInfo currentField = fieldInfo[i];
			// Fields are matched by name, so the target can be a different type; names it lacks
			// are skipped.
			FieldInfo inspectorField = _t.GetType().GetField(currentField.Name, flags);

			if(inspectorField != null) {
				try{
					inspectorField.SetValue(_t, currentField.GetValue(origin));
				}
				catch {
					// A failed field copy is logged and the loop continues with the remaining
					// fields.
					Debug.LogError("Property copy failed. Couln't manage conversion from " + currentField.FieldType + " to " + inspectorField.FieldType + ".");
				}
			}
		}
	}
}
