/*
 * Snapshots a node's visual state in global coordinates and writes it onto another node, in three
 * layers: position, then rotation, scale and alpha, then sprite color. Each override calls its
 * base first and then copies its own fields only when the source or target has the matching type.
 * When the types don't match, the shared part is copied and the extra fields keep their earlier
 * values.
 */
using UnityEngine;

public class BaseCursor2D {
	public Vector2 position;
	
	public BaseCursor2D() {}
	
	public virtual void SetValuesFromCursor (BaseCursor2D cursor) {
		position = cursor.position;	
	}
	
	public virtual void SetValuesFromNode (FNode node) {
		// The node's local origin converted to global space keeps the snapshot valid when source
		// and target sit in different containers.
		position = node.LocalToGlobal(Vector2.zero);
	}

	public virtual void SetOnNode (FNode node) {
		// Converts back through the target's own container, so the target must already have a
		// container.
		node.SetPosition(node.container.GlobalToLocal(position));
	}
}

public class AdvancedCursor2D : BaseCursor2D {
	public float rotation;
	public float scaleX;
	public float scaleY;
	public float alpha;
	public AdvancedCursor2D(): base() {	}
	
	public override void SetValuesFromCursor (BaseCursor2D cursor) {
		base.SetValuesFromCursor(cursor);
		// A plain BaseCursor2D source supplies only its position here.
		AdvancedCursor2D otherCursor = cursor as AdvancedCursor2D;
		if (otherCursor != null) {
			rotation = otherCursor.rotation;
			scaleX = otherCursor.scaleX;	
			scaleY = otherCursor.scaleY;
			alpha = otherCursor.alpha;
		}
	}
		
	public override void SetValuesFromNode (FNode node) {
		base.SetValuesFromNode(node);
		rotation = node.rotation;
		scaleX = node.scaleX;	
		scaleY = node.scaleY;
		alpha = node.alpha;
	}

	public override void SetOnNode (FNode node) {
		base.SetOnNode(node);
		node.rotation = rotation;
		node.scaleX = scaleX;
		node.scaleY = scaleY;
		node.alpha = alpha;
	}
}

public class SpriteCursor2D : AdvancedCursor2D {
	public Color color;
	
	public SpriteCursor2D(): base() { }
	
	public override void SetValuesFromCursor (BaseCursor2D cursor) {
		base.SetValuesFromCursor(cursor);
		SpriteCursor2D otherCursor = cursor as SpriteCursor2D;
		if (otherCursor != null) {
			color = otherCursor.color;
		}
	}
	
	public override void SetValuesFromNode (FNode node) {
		base.SetValuesFromNode(node);
		// Non-sprite nodes leave color untouched.
		FSprite sprite = node as FSprite;
		if (sprite != null) {
			color = sprite.color;			
		}
	}

	public override void SetOnNode (FNode node) {
		base.SetOnNode(node);
		FSprite sprite = node as FSprite;
		if (sprite != null) {
			sprite.color = color;
		}
	}
}
