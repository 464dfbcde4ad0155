/*
 * Checks overlap between two actors' hitboxes in world space and draws the hitbox as a red wire
 * gizmo. Each hitbox is resolved against its transform, and a sphere's radius is read from Size.x.
 */
using UnityEngine;
using SimpleMath;

/// <summary>
/// A battle body with hitpoints and a hitbox, placed in the world by its transform.
/// </summary>
public class Actor : MBehaviour {
	public float hitpoint;
	public Hitbox hitbox = new Hitbox();

	public Vector3 Center {
		get { return hitbox.realCenter(transform); }
	}

	public Vector3 Size {
		get { return hitbox.realSize(transform); }
	}

	public bool Collide(Actor other) {
		if(hitbox.isSphere && other.hitbox.isSphere) {
			// With two spheres, the other center is tested against a circle of the summed radii
			// around this center: radii 1 and 2 give r = 3.
			float r = Size.x + other.Size.x;
			return CollisonCheck.CircleAndPoint(Center, r, other.Center);
		}
		if(hitbox.isSphere)
			return CollisonCheck.CircleAndRect(Center, Size.x, other.Center, other.Size);
		// Swapping the arguments keeps the sphere first for CircleAndRect.
		if(other.hitbox.isSphere)
			return CollisonCheck.CircleAndRect(other.Center, other.Size.x, Center, Size);
		return CollisonCheck.RectAndRect(Center, Size, other.Center, other.Size);
	}

	protected virtual void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		if(hitbox.isSphere)
			Gizmos.DrawWireSphere(Center, Size.x);
		else
			Gizmos.DrawWireCube(Center, Size);
	}
}
