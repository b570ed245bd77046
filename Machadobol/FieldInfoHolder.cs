/*
 * Static slot where CopyToTemp stores a source object and its copyable fields, for a later
 * CopyFromTemp to read back.
 */
using UnityEngine;
using System.Reflection;

public class FieldInfoHolder {
	public static FieldInfo[] TempFieldInfo;
	public static Object Object;
}
