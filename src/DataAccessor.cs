/*
 * Base class for the table loaders. A subclass fills the protected container in ConstructForm and
 * exposes it through GetData and GetContainer. The static helpers turn raw cell strings into typed
 * values, mapping an empty string to a default instead of parsing it.
 */
using UnityEngine;
using System.Reflection;
using System;

/// <summary>
/// E is the row type, K the lookup key and C the container; the cat loaders use int keys and a List
/// of rows.
/// </summary>
public abstract class DataAccessor<E, K, C> : IDataConstructor
{
    protected C _container;//키와 데이터 세트를 담는 컨테이너
    public abstract E GetData(K k);//각각의 데이터를 뽑아냄(index가 필요)
    public abstract C GetContainer();//테이블의 모든 정보를 뽑아냄
    public abstract void ConstructForm(DataTable dataTable);//클래스 구조에 맞는 데이터 생성

    public void Print(object data)
    {
        Type type = data.GetType();
        FieldInfo[] fi = type.GetFields();

        string retString = type.ToString() + "||";
        for (int i = 0; i < fi.Length; ++i)
        {
            object value = fi[i].GetValue(data);
            retString += fi[i].Name + " : " + (  (value == null)?"null":value.ToString() ) + ", ";
        }
    }

    protected static int GetInt(string str) 
    { 
        if (str.Length == 0)
            return 0;
        return int.Parse(str); 
    }

    protected static ulong GetUlong(string str)
    {
        if (str.Length == 0)
            return 0;
        return ulong.Parse(str);
    }

    /// <summary>
    /// Expects "r,g,b,a" with values from 0 to 255 and scales each by 1/255, so "255,128,0,255"
    /// gives (1, about 0.502, 0, 1). An empty cell, or one without exactly four parts, returns
    /// white.
    /// </summary>
    protected static Color GetColor(string str)
    {
        if (str.Length == 0)
            return Color.white;

        string[] strArray = str.Split(',');
        if (strArray.Length != 4)
            return Color.white;
        return new Color(float.Parse(strArray[0]) / 255f, float.Parse(strArray[1]) / 255f, float.Parse(strArray[2]) / 255f, float.Parse(strArray[3]) / 255f);
    }

    protected static bool GetBool(string str)
    {
        if (str.Length == 0)
            return false;
        // Only the integer 1 is true; "0" or "2" give false, and a non-numeric cell throws.
        return int.Parse(str) == 1;
    }

    protected static float GetFloat(string str)
    {
        if (str.Length == 0)
            return 0;
        return float.Parse(str);
    }

    protected static Vector2 GetPosition(string str)
    {
        if (str.Length == 0)
            return new Vector2(0f, 0f);
        string[] sArr = str.Split(',');
        Debug.AssertFormat(sArr.Length == 2, "illegal GetPosition String : {0}", str);

        sArr[0].Trim();
        sArr[1].Trim();
        return new Vector2(float.Parse(sArr[0]), float.Parse(sArr[1]));
    }
}
