using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A node of the NavigationPath graph. G, F and parentNode hold the state of the last search.
/// </summary>
public class NodeTransform : MonoBehaviour {

	public List<NodeTransform> Neighbours;
	public int G;
	public float F;
	public NodeTransform parentNode;

	// Reset by NavigationPath after every search.
	internal bool _closed;
	internal bool _opened;

	// Estimated distance to the search target, kept so a new parent can update F.
	private float h;

	public Vector3 position {
		get {
			return transform.position;
		}
	}

	public bool isClosed {
		get {
			return _closed;
		}
	}

	public bool isOpened {
		get {
			return _opened;
		}
	}

	/// <summary>
	/// Cost of reaching this node through from; 0 when from is this node, the start of a search.
	/// </summary>
	public int GetG(NodeTransform from){
		if(from == this){
			return 0;
		}
		return from.G + (int)Vector3.Distance(from.position, position);
	}

	/// <summary>
	/// Sets G through from and F as G plus the straight distance to target. The start of a search
	/// (from is this node) drops its old parent, so parent links never form a loop.
	/// </summary>
	public void GetF(NodeTransform from, NodeTransform target){
		if(from == this){
			parentNode = null;
		}
		G = GetG(from);
		h = Vector3.Distance(position, target.position);
		F = G + h;
	}

	/// <summary>
	/// Links this node to node and takes the cost of coming through it.
	/// </summary>
	public void defineParentNode(NodeTransform node){
		parentNode = node;
		G = GetG(node);
		F = G + h;
	}

	public static void markAsClosed(NodeTransform node){
		node._closed = true;
	}

	public static void markAsOpened(NodeTransform node){
		node._opened = true;
	}
}
