/*
 * Trail of sprite clones, each a new FSprite built from the head sprite's element name; NodeFx
 * keeps the base alpha fade.
 */
using UnityEngine;
using System.Collections.Generic;

public class FSpriteTrail<T> : FNodeTrail<T> where T : BaseCursor2D, new() {
	public FSpriteTrail(FSprite head, List<int> offsets, bool front = false): base(head, offsets, front){
	}
	
	protected override void NodeFx (FNode node, int i, int offset){
		base.NodeFx(node, i, offset);
	}
	
	protected override FNode CreateClone (){
		// The constructor accepts only an FSprite head, so this cast holds.
		return new FSprite((_head as FSprite).element.name);
	}
}
