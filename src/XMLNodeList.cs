using System.Collections.Generic;
using System.Collections;

/// <summary>
/// XMLNodeList class defining an XML node list object. @see XMLNode
/// </summary>
public class XMLNodeList : ArrayList
{
    public XMLNodeList() 
        : base()
    {

    }
    //pop an element off the back of the array and return it
    public XMLNode Pop()
    {
        XMLNode obj = null;
        // An empty list throws here, since Count - 1 is -1.
        obj = (XMLNode)this[Count - 1];
        // Remove takes the first equal item, so a duplicate earlier in the list is removed instead
        // of the last one.
        this.Remove(obj);
        return obj;
    }

    //push an element on to the back of the array, returns the length of the array
    public int Push(XMLNode item)
    {
        this.Add(item);
        return this.Count;
    }
}
