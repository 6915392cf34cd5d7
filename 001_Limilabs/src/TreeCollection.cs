using System.Collections.Generic;

/// <summary>
/// Collection stored as a binary tree.
/// </summary>
internal sealed partial class TreeCollection<T> : IEnumerable<T>, ICollection<T>
{
	/// <summary>
	/// Enumerates the values in order, from the leftmost node to the rightmost one.
	/// </summary>
	private IEnumerable<T> InOrder()
	{
		// The stack's starting capacity is set to the element count, so the pushes below never
		// need to grow it.
		Stack<TreeNode<T>> stack = new Stack<TreeNode<T>>(Count);
		TreeNode<T> node = GetRoot();

		while (node != null || stack.Count > 0)
		{
			// Pushing down to the leftmost node means the stack's top is always the smallest value
			// not yet returned.
			while (node != null)
			{
				stack.Push(node);
				node = node.GetLeft();
			}

			node = stack.Pop();
			yield return node.GetValue();
			node = node.GetRight();
		}
	}
}
