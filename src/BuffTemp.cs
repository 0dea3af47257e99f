/*
 * A buff template read from and written to one comma-separated record of nine fields: id, name,
 * type and execute type as integers, covered template ids joined by '-', then delay, duration,
 * interval and value. GetData writes the same layout that SetData reads, so a record survives a
 * round trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class BuffTemp
{
    public int tempID; //标识ID
    public String buffName; //Buff的名字
    public BuffType buffType; //Buff类型
    public BuffExecuteType buffExecuteType;
    public float delay; //延时启动时间，单位秒
    public float duration; //Buff持续时间，单位秒
    public float interval; //Buff间隔时间，单位秒
    public float buffValue; //Buff值
    public List<int> listCoverBuff = new List<int>(); //覆盖Buf

    public BuffTemp()
    {
    }

    public BuffTemp(string data)
    {
        SetData(data);
    }

    /// <summary>
    /// AddRange copies the ids into this object's own list, so the copy and the source keep
    /// separate lists.
    /// </summary>
    public BuffTemp(BuffTemp buffTemp)
    {
        tempID = buffTemp.tempID;
        buffName = buffTemp.buffName;
        buffType = buffTemp.buffType;
        buffExecuteType = buffTemp.buffExecuteType;
        listCoverBuff.AddRange(buffTemp.listCoverBuff);
        delay = buffTemp.delay;
        duration = buffTemp.duration;
        interval = buffTemp.interval;
        buffValue = buffTemp.buffValue;
    }

    public string GetData()
    {
        string data = string.Empty;
        data += tempID + ",";
        data += buffName + ",";
        data += (int) buffType + ",";
        data += (int) buffExecuteType + ",";
        // Example: covers 4 and 7 give the field 4-7, and an empty list gives an empty field.
        string cover = string.Empty;
        for (int i = 0; i < listCoverBuff.Count; i++)
        {
            if (i == listCoverBuff.Count - 1)
            {
                cover += listCoverBuff[i];
            }
            else
            {
                cover += listCoverBuff[i] + "-";
            }
        }

        data += cover + ",";
        data += delay.ToString(CultureInfo.InvariantCulture) + ",";
        data += duration.ToString(CultureInfo.InvariantCulture) + ",";
        data += interval.ToString(CultureInfo.InvariantCulture) + ",";
        data += buffValue.ToString(CultureInfo.InvariantCulture);
        // Every call also writes the record to the Unity console.
        UnityEngine.Debug.Log(data);
        return data;
    }

    public void SetData(string data)
    {
        string[] fields = data.Split(',');
        tempID = int.Parse(fields[0]);
        buffName = fields[1];
        buffType = (BuffType) int.Parse(fields[2]);
        buffExecuteType = (BuffExecuteType) int.Parse(fields[3]);
        // An empty cover field splits into one empty string, which the check below skips, leaving
        // the list empty.
        string[] covers = fields[4].Split('-');
        // Clearing first lets SetData run again on an existing template without keeping old ids.
        listCoverBuff.Clear();
        for (int i = 0; i < covers.Length; i++)
        {
            if (!string.IsNullOrEmpty(covers[i]))
            {
                listCoverBuff.Add(int.Parse(covers[i]));
            }
        }

        // Numbers use a '.' decimal point whatever the system's culture.
        delay = float.Parse(fields[5], CultureInfo.InvariantCulture);
        duration = float.Parse(fields[6], CultureInfo.InvariantCulture);
        interval = float.Parse(fields[7], CultureInfo.InvariantCulture);
        buffValue = float.Parse(fields[8], CultureInfo.InvariantCulture);
    }
}
