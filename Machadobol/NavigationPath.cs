/*
 * Finds routes over a graph of NodeTransform waypoints with A*, keeping the open list as a binary
 * min-heap ordered by F. AStar snaps both endpoints to their nearest nodes and expands from the
 * destination node toward the start node, recording parent links as it goes. It then clears the
 * opened and closed flags on every node, because those flags are stored on the shared nodes.
 * Finally generatePath follows the parent links from the start node, so the points come out in
 * order from start to destination.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavigationPath : MonoBehaviour {

	[SerializeField]
	public List<NodeTransform> NodeList;

	
	/// <summary>
	/// Set by whichever instance runs Awake last; Instance stays null until then.
	/// </summary>
	private static NavigationPath _instance;
	private List<NodeTransform> openList;
	
	void Awake(){
		_instance = this;
	}
	
	public static NavigationPath Instance {
		get {
			return _instance;
		}
	}
	
	/// <summary>
	/// A linear scan where strict less-than keeps the first of equally close nodes; an empty list
	/// returns null. It reads the list held by Instance, not this object's own list.
	/// </summary>
	public NodeTransform GetClosestNodeTo(Vector3 position){
		float tmpDist = float.PositiveInfinity;
		NodeTransform returnValue = null;
		foreach(NodeTransform node in _instance.NodeList){
			float dist = Vector3.Distance(node.position, position);
			if(dist < tmpDist){
				tmpDist = dist;
				returnValue = node;
			}
		}
		return returnValue;
	}
	
	public Vector3 GetRandomNode(){
		// The integer overload of Random.Range excludes its upper bound, so any index from 0 to
		// Count-1 can come up.
		return NodeList[Random.Range(0, NodeList.Count)].position;
	}
	
	public Vector3[] AStar(Vector3 from, Vector3 to){
		NodeTransform finalNode = GetClosestNodeTo(to);
		NodeTransform initialNode = GetClosestNodeTo(from);
		
		
		
		
		NodeTransform currentNode;
		openList = new List<NodeTransform>();
		// The search starts at the destination's node, so parent links point toward it and the
		// path can be read forwards from the start node.
		finalNode.GetF(finalNode, initialNode);
		this.binaryHeapOffer(finalNode);
		currentNode = finalNode;
		// Once the start node is closed its parent chain is settled, so expanding further cannot
		// change the path.
		while(openList.Count > 0 && initialNode.isClosed == false){
			currentNode = openList[0];
			NodeTransform.markAsClosed(currentNode);
			// Removes the heap root, which is the currentNode just read from index 0.
			binaryHeapPoll(0);
			if(currentNode == initialNode){
				break;
			}
			foreach(NodeTransform adjacentNode in currentNode.Neighbours){
				if(adjacentNode.isClosed){
					continue;
				}
				
				int adjacentNodeNewG = adjacentNode.GetG(currentNode);
				if(!adjacentNode.isOpened){
					adjacentNode.defineParentNode(currentNode);
					adjacentNode.GetF(currentNode, initialNode);
					NodeTransform.markAsOpened(adjacentNode);
					this.binaryHeapOffer(adjacentNode);
				}else{
					if(adjacentNodeNewG < adjacentNode.G){
						adjacentNode.defineParentNode(currentNode);
						// Its F is lower now, so it moves up the heap as far as that takes it.
						int index = openList.IndexOf(adjacentNode);
						while(index > 0 && openList[index].F < openList[parentOf(index)].F){
							index = binaryHeapSwap(index, parentOf(index), true);
						}
					}
				}
			}
		}
		
		//clear this shit
		foreach(NodeTransform node in Instance.NodeList){
			node._closed = false;
			node._opened = false;
		}
		
		// The destination node goes into generatePath's first parameter and the start node into
		// its second, so the walk begins at the start node.
		List<Vector3> shortestPath = this.generatePath(finalNode, initialNode);
		if(shortestPath.Count > 1){
		shortestPath[shortestPath.Count-1] = to;
		// generatePath adds the start node twice. For start node A with parents B then C, the list
		// A, A, B, C becomes from, B, to. When both ends snap to the same node, the single entry
		// stays that node's position rather than from or to.
		shortestPath.RemoveAt(0); shortestPath[0] = from;
		}
		return shortestPath.ToArray();
	}
	
	public List<Vector3> generatePath(NodeTransform initialNode, NodeTransform finalNode){
		List<Vector3> shortestPath = new List<Vector3>();
		NodeTransform currentNode = finalNode;
		shortestPath.Add(finalNode.position);
		// The walk ends on reaching the target's position or a node with no parent.
		while(!shortestPath.Contains(initialNode.position)){
			shortestPath.Add(currentNode.position);
			if(currentNode.position == initialNode.position){
				break;
			}else if(currentNode.parentNode != null){
				currentNode = currentNode.parentNode;
			}else{
				break;
			}
		}
		return shortestPath;
	}
	
	private void binaryHeapOffer(NodeTransform nodeToInsert){
		openList.Add (nodeToInsert);
		int index = openList.Count - 1;
		while(index > 0){
			int parentIndex = parentOf(index);
			if(openList[index].F < openList[parentIndex].F){
				index = binaryHeapSwap(index, parentIndex, true);
			}else{
				break;
			}
		}
	}
	
	private void binaryHeapPoll(int Index){
		if(openList.Count == 0){
			return;
		}
		// Moving the last element into the gap keeps the array compact before sifting down.
		openList[Index] = openList[openList.Count-1];
		openList.RemoveAt(openList.Count-1);
		int currentIndex = Index;
		do{
			int leftChildIndex = leftChildOf(currentIndex);
			int rightChildIndex = rightChildOf(currentIndex);
			if(rightChildIndex < openList.Count){
				// When the two children tie, the right child is chosen.
				if(openList[leftChildIndex].F < openList[rightChildIndex].F){
					if(openList[leftChildIndex].F < openList[currentIndex].F){
					currentIndex = binaryHeapSwap(leftChildIndex, currentIndex, false);
					}else{
						return;
					}
				}else{
					if(openList[rightChildIndex].F < openList[currentIndex].F){
						currentIndex = binaryHeapSwap(rightChildIndex, currentIndex, false);
					}else{
						return;
					}
				}
			}else{
				if(leftChildIndex < openList.Count){
					if(openList[leftChildIndex].F < openList[currentIndex].F){
						// A lone left child is the last element and so a leaf, which means one
						// swap finishes the sift.
						currentIndex = binaryHeapSwap(currentIndex, leftChildIndex, false);
						return;
					}else{
						return;
					}
				}else{
					return;
				}
			}
		}while(true);
	}
	
	private int binaryHeapSwap(int indexOne, int indexTwo, bool returnMinimumIndex){
		// A parent's index is always lower than its child's, so the minimum follows a sift-up and
		// the maximum follows a sift-down.
		int minimumIndex = Mathf.Min(indexOne, indexTwo);
		int maxIndex = Mathf.Max(indexOne, indexTwo);
		NodeTransform tmpNode = openList[indexOne];
		openList[indexOne] = openList[indexTwo];
		openList[indexTwo] = tmpNode;
		if(returnMinimumIndex == true){
			return minimumIndex;
		}else{
			return maxIndex;
		}
	}
	
	private int leftChildOf(int index){
		return (index<<1) + 1;
	}
	
	private int rightChildOf(int index){
		return (index<<1) + 2;
	}
	
	private int parentOf(int index){
		// For example, index 3 and index 4 both give 1, matching leftChildOf(1) = 3 and
		// rightChildOf(1) = 4.
		return (index-1)>>1;
	}
	
	private int smallestFIndex(int indexOne, int indexTwo){
		// On a tie, indexOne is returned.
		if(openList[indexOne].F <= openList[indexTwo].F){
			return indexOne;
		}else{
			return indexTwo;
		}
	}

}
