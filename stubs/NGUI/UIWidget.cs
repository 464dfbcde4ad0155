// Stand-in for NGUI's widgets and panel: they keep the values the scripts set; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect {
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector2 localSize { get { return new Vector2(width, height); } }
}

public class UILabel : UIWidget {
	public string text = "";
	public int maxLineCount;
}

public class UISprite : UIWidget {
	public string spriteName;
	public float fillAmount = 1f;
}

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;
}

public class UITexture : UIWidget {
	public Material material;
}

public class UIPanel : UIRect {
	public Vector2 clipOffset;
	// Centre x, y and size z, w of the clip area before clipOffset, as set in the scene.
	public Vector4 baseClipRegion;

	public Vector4 finalClipRegion {
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}
}
