/*
 * XML node stored as a Hashtable from child names to values: strings for text, XMLNode for child
 * elements and XMLNodeList for repeated ones. The public getters all walk the same '>'-separated
 * path and cast the result, giving null when the type differs.
 */
using System;
using System.Collections;

/// <summary>
/// XMLNode class defining an XML node object.
/// </summary> 
public class XMLNode : Hashtable
{
    public XMLNode()
        : base()
    {

    }

    /// <summary>解析一个路径如 node1>node2>text,取得node XMLNodeList数据，而且其后继续解析。</summary>
    public XMLNodeList GetNodeList(string path)
    {
        return GetObject(path) as XMLNodeList;        
    }

    /// <summary>解析一个路径如 node1>node2>text,取得node XMLNode数据，而且其后继续解析。</summary>
    public XMLNode GetNode(string path)
    {
        return GetObject(path) as XMLNode;
    }

    /// <summary>解析一个路径如 node1>node2>text，取得text string数据</summary>
    public string GetValue(string path)
    {
        return GetObject(path) as string;
    }

    /// <summary>解析path并根据层次关系返回相应的数据</summary>
    private object GetObject(string path)
    {
        // For "items>2>name": "items" yields a list, "2" is parsed as an index into it, and "name"
        // is read from that child node.
        string[] key = path.Split('>');
        XMLNode node = this;
        XMLNodeList curNodeList = null;
        bool isNodeList = false;
        for (int i = 0; i < key.Length; i++)
        {
            if (isNodeList == true)
            {
                node = (XMLNode)curNodeList[int.Parse(key[i])];
                isNodeList = false;
                continue;
            }
            System.Object obj = node[key[i]];
            if(obj is ArrayList)
            {
                // A plain ArrayList that is not an XMLNodeList throws here on the cast.
                curNodeList = (XMLNodeList)obj;
                isNodeList = true;
                continue;
            }
            else
            {
                if (i != key.Length - 1) 
                {
                    string err = string.Empty;
                    for (int j = 0; j <= i; j++)
                        err += ">" + key[j];
                }
                // A non-list value ends the walk even if keys remain; a missing key returns null
                // from the Hashtable.
                return obj;
            }           
        }
        // A path ending on a list key returns that list, while one ending on an index returns the
        // chosen node.
        if (isNodeList)
            return curNodeList;
        else
            return node;
    }
}
