// Stand-in for the publisher SDK's IxneLix.LinkedList: an intrusive doubly linked list whose
// entries derive from LinkedList.Node.
namespace IxneLix
{
	public class LinkedList
	{
		public class Node
		{
			internal Node prev;
			internal Node next;
			internal LinkedList list;
		}

		private Node _head;
		private Node _tail;

		public bool IsEmpty()
		{
			return _head == null;
		}

		/// <summary>Adds the node at the end; a node still in a list is taken out of it first.</summary>
		public void PushBack(Node node)
		{
			if (node.list != null)
			{
				node.list.Remove(node);
			}
			node.list = this;
			node.prev = _tail;
			node.next = null;
			if (_tail != null)
			{
				_tail.next = node;
			}
			else
			{
				_head = node;
			}
			_tail = node;
		}

		/// <summary>Takes the first node off; null when the list is empty.</summary>
		public Node PopFront()
		{
			Node node = _head;
			if (node != null)
			{
				Remove(node);
			}
			return node;
		}

		public void Remove(Node node)
		{
			if (node.list != this)
			{
				return;
			}
			if (node.prev != null)
			{
				node.prev.next = node.next;
			}
			else
			{
				_head = node.next;
			}
			if (node.next != null)
			{
				node.next.prev = node.prev;
			}
			else
			{
				_tail = node.prev;
			}
			node.prev = null;
			node.next = null;
			node.list = null;
		}
	}
}
