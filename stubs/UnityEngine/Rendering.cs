// Stand-in for UnityEngine's renderers, materials, textures, sprites, cameras, colliders, particles and gizmos: state only, nothing is drawn.
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		public int sortingOrder, sortingLayerID;
		bool ownMaterial;

		// As in Unity, the first use gives this renderer its own copy of the shared material.
		public Material material {
			get {
				if (!ownMaterial) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial); ownMaterial = true; }
				return sharedMaterial;
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object {
		public Color color = Color.white;
		public Texture2D mainTexture;

		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }

		// Nothing is drawn: only texture offsets are kept (scrolling water is seen by them).
		readonly System.Collections.Generic.Dictionary<string, Vector2> offsets = new System.Collections.Generic.Dictionary<string, Vector2>();
		public void SetFloat(string propertyName, float value) { }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 offset) ? offset : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { }
	}

	public class Texture2D : Object { }
	public class Sprite : Object { }

	// An orthographic camera: world units map to Screen pixels through orthographicSize and rect.
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (GameObject go in EngineHost.objects) {
					if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		float PixelsPerUnit { get { return rect.height * Screen.height / (2f * orthographicSize); } }
		Vector2 Centre { get { return new Vector2((rect.x + rect.width * 0.5f) * Screen.width, (rect.y + rect.height * 0.5f) * Screen.height); } }

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 d = position - transform.position;
			return new Vector3(Centre.x + d.x * PixelsPerUnit, Centre.y + d.y * PixelsPerUnit, d.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x - Centre.x) / PixelsPerUnit, c.y + (position.y - Centre.y) / PixelsPerUnit, c.z + position.z);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}
	public class BoxCollider : Collider { }

	public class ParticleSystem : Component {
		public void Clear() { }
	}

	// Unity 4's particle emitter.
	public class ParticleEmitter : Component {
		public bool emit = true;
		public float minEmission, maxEmission;
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
