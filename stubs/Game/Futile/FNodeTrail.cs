// Stand-in for the FNodeTrail add-on: copies of a head node that replay its recent states a few frames behind it.
using System.Collections.Generic;

/// <summary>
/// While on stage, records the head's state (a T cursor, in global coordinates) every frame and
/// puts clone i where the head was offsets[i] frames ago, then applies NodeFx. When the trail
/// shares the head's container it keeps itself just in front of the head (front) or behind it.
/// </summary>
public class FNodeTrail<T> : FContainer where T : BaseCursor2D, new()
{
	protected FNode _head;
	protected List<int> _offsets;
	protected bool _front;

	readonly List<FNode> _clones = new List<FNode>();
	readonly List<T> _history = new List<T>();

	public FNodeTrail(FNode head, List<int> offsets, bool front)
	{
		_head = head;
		_offsets = offsets;
		_front = front;
		ListenForUpdate(HandleTrailUpdate);
	}

	/// <summary>Fades the clones out along the trail.</summary>
	protected virtual void NodeFx(FNode node, int i, int offset)
	{
		node.alpha = _head.alpha * (1f - (i + 1f) / (_offsets.Count + 1f));
	}

	/// <summary>A new node that looks like the head.</summary>
	protected virtual FNode CreateClone()
	{
		return new FNode();
	}

	void HandleTrailUpdate()
	{
		FContainer parent = container;
		if (parent != null && _head.container == parent)
		{
			int headIndex = parent.GetChildIndex(_head);
			int index = parent.GetChildIndex(this);
			if (_front && index < headIndex)
			{
				parent.AddChildAtIndex(this, headIndex + 1);
			}
			else if (!_front && index > headIndex)
			{
				parent.AddChildAtIndex(this, headIndex);
			}
		}

		if (_clones.Count == 0)
		{
			foreach (int offset in _offsets)
			{
				FNode clone = CreateClone();
				_clones.Add(clone);
				AddChild(clone);
			}
		}

		T state = new T();
		state.SetValuesFromNode(_head);
		_history.Insert(0, state);
		int longest = 0;
		foreach (int offset in _offsets)
		{
			longest = System.Math.Max(longest, offset);
		}
		if (_history.Count > longest + 1)
		{
			_history.RemoveRange(longest + 1, _history.Count - longest - 1);
		}

		for (int i = 0; i < _clones.Count; i++)
		{
			int offset = _offsets[i];
			_history[System.Math.Min(offset, _history.Count - 1)].SetOnNode(_clones[i]);
			NodeFx(_clones[i], i, offset);
		}
	}
}
