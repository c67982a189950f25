// Stand-in of the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId = 1;
		internal int m_Id = s_NextId++;
		internal bool m_Dead;
		string m_Name = "";
		public virtual string name { get => m_Name; set => m_Name = value; }

		static bool IsNull(Object o) => o is null || o.m_Dead;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o is null && IsNull(this);
		public override int GetHashCode() => m_Id;
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (obj) Engine.QueueDestroy(obj, Time.time + t); }

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original);
		public static Object Instantiate(Object original) => Engine.Instantiate(original);

		internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_Id = s_NextId++; o.m_Dead = false; return o; }
	}

	public enum PrimitiveType { Quad = 5 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		/// <summary>A blank placeholder for missing art: GetComponent of a missing type adds it.</summary>
		internal bool m_Placeholder;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = asset;
			var tr = new Transform();
			tr.m_GO = this;
			m_Components.Add(tr);
			if (!asset) Engine.Objects.Add(this);
		}

		public Transform transform => (Transform)m_Components[0];
		public GameObject gameObject => this;
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveSelf && !m_Dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			if (value && activeInHierarchy) Engine.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GO = this;
			m_Components.Add(c);
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && GetComponentNoAdd(t) == null) AddComponent(t);
			if (!m_IsAsset && activeInHierarchy) Engine.Awake(c);
			return c;
		}

		internal Component GetComponentNoAdd(Type type) => m_Components.FirstOrDefault(c => !c.m_Dead && type.IsInstanceOfType(c));
		public Component GetComponent(Type type)
		{
			var c = GetComponentNoAdd(type);
			if (c == null && m_Placeholder && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type)) c = AddComponent(type);
			return c;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Dead).OfType<T>().ToArray();

		/// <summary>An active object in the scene by name (or a path "a/b" from a root).</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				var parts = name.Trim('/').Split('/');
				foreach (var g in Engine.Objects.ToArray())
					if (!g.m_Dead && g.transform.parent == null && g.name == parts[0])
					{
						var t = g.transform.Find(string.Join("/", parts.Skip(1)));
						if (parts.Length == 1) t = g.transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Engine.Objects.FirstOrDefault(g => !g.m_Dead && g.name == name && g.activeInHierarchy);
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var g = new GameObject(type.ToString());
			g.AddComponent<MeshRenderer>();
			return g;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GO;
		public GameObject gameObject => m_GO;
		public Transform transform => m_GO?.transform;
		public override string name { get => m_GO?.name; set => m_GO.name = value; }
		public string tag { get => m_GO.tag; set => m_GO.tag = value; }
		public T GetComponent<T>() => m_GO.GetComponent<T>();
		public Component GetComponent(Type type) => m_GO.GetComponent(type);
		public T[] GetComponents<T>() => m_GO.GetComponents<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && m_GO != null && m_GO.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMessage(GetType(), methodName);
			return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
	}

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => m_Parent; set => SetParent(value); }
		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];

		/// <summary>The world position, rotation and scale stay (the game never asks otherwise).</summary>
		public void SetParent(Transform p)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
			position = pos;
			rotation = rot;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			// Under a parent scaled to nothing (a panel about to pop open) the child keeps its own scale.
			localScale = new Vector3(ps.x == 0 ? localScale.x : scale.x / ps.x, ps.y == 0 ? localScale.y : scale.y / ps.y, ps.z == 0 ? localScale.z : scale.z / ps.z);
			if (gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Vector3 position
		{
			get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
			set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
			set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}
		public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 v)
		{
			var p = localPosition + localRotation * Vector3.Scale(localScale, v);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			var p = m_Parent == null ? v : m_Parent.InverseTransformPoint(v);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}

		/// <summary>A child by name or path ("a/b"), inactive ones included.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.m_Children.FirstOrDefault(c => !c.m_Dead && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
		public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
