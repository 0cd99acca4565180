using UnityEngine;
using System;

/// <summary>
/// 按钮数据类。
/// 配合UIButtonEvent使用，在需要已经按钮身上存储额外参数时调用
/// </summary>
public class ButtonData : MonoBehaviour
{
    public string tag;      //按钮名
    /// <summary>
    /// Defaults to -1, so an unassigned id can be told apart from id 0.
    /// </summary>
    public int id = -1;     //参数传递用id
    public GameObject go;   //按钮本身gameobject不用存储,方便transform修改处理等
    public float fNum;      //参数传递用数值1
    public float fNum1;     //参数传递用数值2
    public long lNum;       //参数传递用数值3
    public int dNum;        //参数传递用数值4
    public Action action;   //参数传递用数值5
    public object obj;      //参数传递用数值6
}
