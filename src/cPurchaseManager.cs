/*
 * Keeps pending purchases in a token-keyed dictionary whose values pack the SKU and order ID as
 * "sku___orderID", and turns it into and back from a flat JSON object for saving. Items are added
 * once per token and removed by token. Lookups return either the first entry in enumeration order
 * or the entry with a given SKU, splitting each value at its first "___".
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class cPurchaseManager
{
    Dictionary<string, string> m_Dict = new Dictionary<string, string>();

    public cPurchaseManager()
    { 
    }

    public string f_Public_GetSavingString()
    {
        // Writes each pair as "token":"value" and then drops the trailing comma; an empty
        // dictionary gives "{}". Keys and values are written without escaping.
        string str = "{";
        foreach (KeyValuePair<string, string> stat in m_Dict)
        {
            str += "\"" + stat.Key + "\":\"" + stat.Value + "\"" + ",";
        }
        if (str.Length > 1)
        {
            str = str.Substring(0, str.Length - 1);
        }
        str += "}";

        return str;
    }
    public void f_Public_SetSavingString(JSONNode node)
    {
        m_Dict.Clear();
        // Loads from the node's "purchase" object, replacing all current entries.
        List<string> keyList = node["purchase"].KeyList;
        for (int i = 0; i < keyList.Count; i++)
        {
            m_Dict.Add(keyList[i], (string)node["purchase"][keyList[i]]);
        }
    }
    public void f_Public_SavingAnItem(string sku, string orderID, string token)
    {
        // A repeated token keeps its first SKU and order ID.
        if (!m_Dict.ContainsKey(token))
        {
            string value = sku + "___" + orderID;
            m_Dict.Add(token, value);
        }
    }

    public void f_Public_RemoveAnItem(string token)
    {
        if (m_Dict.ContainsKey(token))
        {
            m_Dict.Remove(token);
        }
    }

    public bool f_Public_HasItem()
    {
        if (m_Dict.Count > 0)
        {
            return true;
        }
        return false;
    }

    public bool f_Public_HasItem_SKU(string sku)
    {
        if (m_Dict.Count == 0)
        {
            return false;
        }
        foreach (string value in m_Dict.Values)
        {
            //value = x___y
            int underScoreIndex = value.IndexOf("___");
            if (underScoreIndex >= 0 && value.Substring(0, underScoreIndex) == sku)
            {
                return true;
            }
        }
        return false;
    }

    public void f_Public_GetFirstItem(ref string sku,ref string orderID, ref string token)
    {
        foreach (KeyValuePair<string, string> stat in m_Dict)
        {
            token = stat.Key;
            //value = x___y
            int underScoreIndex = stat.Value.IndexOf("___");
            sku = stat.Value.Substring(0, underScoreIndex);
            // The length is the total minus the SKU minus 3, i.e. the rest after the separator:
            // "gold___A1" gives SKU "gold" and order ID "A1". An empty dictionary leaves all three
            // ref values unchanged.
            orderID = stat.Value.Substring(underScoreIndex + 3, stat.Value.Length - sku.Length - 3);
            return;
        }
    }

    public void f_Public_GetItem_SKU(string sku, ref string orderID, ref string token)
    {
        foreach (KeyValuePair<string, string> stat in m_Dict)
        {
            // token and orderID are assigned for each entry before the SKU check, and the loop
            // returns on the first match.
            token = stat.Key;
            //value = x___y
            int underScoreIndex = stat.Value.IndexOf("___");
            string strSKU = stat.Value.Substring(0,underScoreIndex);
            orderID = stat.Value.Substring(underScoreIndex + 3, stat.Value.Length - strSKU.Length - 3);
            if (strSKU == sku)
            {
                return;
            }
        }
    }
}
