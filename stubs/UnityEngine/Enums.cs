// Stand-in for UnityEngine's enums and script attributes that the scripts name.
using System;

namespace UnityEngine {
	public enum SystemLanguage { Chinese, English, Japanese, ChineseSimplified, ChineseTraditional }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum KeyCode { Escape = 27 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum TextAnchor { UpperCenter }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
	/// <summary>
	/// The type is ignored and AddComponent adds no required component here, unlike Unity, which
	/// adds it too.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute {
		public RequireComponent(Type type) { }
	}
}
