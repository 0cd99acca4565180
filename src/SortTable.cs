/*
 * When sorting is Custom, orders UITable children by their names read as integers, with unparsable
 * names counting as 0. Reverse makes the order descending. Other sorting modes leave the list as
 * it is.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SortTable : UITable
{
    public bool reverse;
    protected override void Sort(List<Transform> list)
    {
        if (sorting == Sorting.Custom)
        {
            list.Sort(SortByName);
        }
    }
    private int SortByName(Transform a, Transform b)
    {
        int na = 0;
        int.TryParse(a.name, out na);
        int nb = 0;
        int.TryParse(b.name, out nb);
        if (reverse)
        {
            return nb - na;
        }
        else
        {
            return na - nb;
        }
    }
}
