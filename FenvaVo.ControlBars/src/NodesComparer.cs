/*
 * Sorts TreeNodes by their Text in descending order. It does this by negating String.Compare.
 */
using System;
using System.Collections;
using System.Windows.Forms;

public class NodesComparer : IComparer
{
    public virtual int Compare(object obj1, object obj2)
    {
        TreeNode node1 = obj1 as TreeNode;
        TreeNode node2 = obj2 as TreeNode;

        String strWord1 = node1.Text;
        String strWord2 = node2.Text;

        // The negation reverses the culture-sensitive order: "apple" against "banana" becomes
        // positive, so "banana" sorts first.
        return -String.Compare(strWord1, strWord2);
    }
} 
