// Stand-in for Futile's FContainer and FStage: ordered children, stage membership passed down the subtree.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A node holding ordered children; later children are drawn on top.</summary>
public class FContainer : FNode
{
	protected List<FNode> _childNodes = new List<FNode>(5);

	public FContainer()
	{
	}

	/// <summary>Fork addition: a disabled container's subtree ignores touches.</summary>
	public virtual bool IsEnabled { get; set; } = true;

	/// <summary>
	/// Stand-in hook: a touch manager that nodes of this subtree register with instead of Futile.touchManager
	/// (null: use the next ancestor's or Futile's).
	/// </summary>
	public virtual FTouchManager ChildTouchManager { get { return null; } }

	public List<FNode> children { get { return _childNodes; } }

	public void AddChild(FNode node)
	{
		AddChildAtIndex(node, _childNodes.Count);
	}

	public void AddChildAtIndex(FNode node, int newIndex)
	{
		int oldIndex = _childNodes.IndexOf(node);
		if (newIndex > _childNodes.Count) newIndex = _childNodes.Count;
		if (oldIndex == newIndex) return;
		if (oldIndex >= 0)
		{
			// Already a child: only the order changes.
			_childNodes.RemoveAt(oldIndex);
			if (newIndex > oldIndex) newIndex--;
			_childNodes.Insert(newIndex, node);
			return;
		}
		if (node.container != null) node.container.RemoveChild(node);
		_childNodes.Insert(newIndex, node);
		node.SetContainer(this);
		node.HandleAddedToContainer(this);
		if (_isOnStage) node.SetOnStage(_stage, true);
	}

	public void RemoveChild(FNode node)
	{
		if (node.container != this) return;
		if (node.isOnStage) node.SetOnStage(_stage, false);
		_childNodes.Remove(node);
		node.SetContainer(null);
		node.HandleRemovedFromContainer();
	}

	public void RemoveAllChildren()
	{
		foreach (var child in _childNodes.ToArray()) RemoveChild(child);
	}

	public FNode GetChildAt(int index)
	{
		return _childNodes[index];
	}

	public int GetChildIndex(FNode node)
	{
		return _childNodes.IndexOf(node);
	}

	public int GetChildCount()
	{
		return _childNodes.Count;
	}

	internal void SetChildrenOnStage(FStage newStage, bool onStage)
	{
		foreach (var child in _childNodes.ToArray())
		{
			if (child.container == this) child.SetOnStage(newStage, onStage);
		}
	}

	/// <summary>Numbers this subtree depth-first in draw order.</summary>
	internal void UpdateDepth(ref int index)
	{
		depthIndex = index++;
		foreach (var child in _childNodes)
		{
			if (child is FContainer c) c.UpdateDepth(ref index);
			else child.depthIndex = index++;
		}
	}
}

/// <summary>The root container; always on the stage.</summary>
public class FStage : FContainer
{
	public FStage(string name)
	{
		this.name = name;
		_stage = this;
		_isOnStage = true;
	}

	public string name { get; private set; }
}
