/*
 * Holds an axis-aligned box as two corner vectors, plus a name and a debug color, all serialized
 * by Unity. When a follow transform is set, the stored corners are offsets from it. The
 * MinPosition and MaxPosition properties add its position on read and subtract it on write, so the
 * box moves with that transform.
 */
using System;
using UnityEngine;

[Serializable]
public class FieldArea
{
	[SerializeField]
	internal Vector3 _minPosition;

	[SerializeField]
	internal Vector3 _maxPosition;

	[SerializeField]
	internal string _areaName;

	[SerializeField]
	internal Color _debugColor;

	[SerializeField]
	internal Transform _follow;

	public Vector3 Center
	{
		get
		{
			// Averages the stored corner fields; for example, min (0,0,0) and max (4,2,6) give
			// (2,1,3).
			return (_maxPosition + _minPosition) * 0.5f;
		}
	}

	public Vector3 MaxPosition
	{
		get
		{
			// Uses Unity's implicit bool test on the Transform, so only an assigned, live follow
			// turns the stored value into an offset.
			if(_follow)
				return _maxPosition + _follow.position;
			return _maxPosition;
		}

		set
		{
			// Stores an offset so the getter returns exactly the assigned value while the follow
			// stays where it is.
			if(_follow)
				_maxPosition = value - _follow.position;
			else
				_maxPosition = value;
		}
	}

	public Vector3 MinPosition
	{
		get
		{
			if(_follow)
				return _minPosition + _follow.position;
			return _minPosition;
		}

		set
		{
			if(_follow)
				_minPosition = value - _follow.position;
			else
				_minPosition = value;
		}
	}

	public string Name
	{
		get
		{
			return _areaName;
		}

		set
		{
			_areaName = value;
		}
	}

	public Color DebugColor
	{
		get
		{
			return _debugColor;
		}

		set
		{
			_debugColor = value;
		}
	}

	public Transform Follow
	{
		get
		{
			return _follow;
		}

		set
		{
			_follow = value;
		}
	}
}
