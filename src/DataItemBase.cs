/*
 * Base class for data item wrappers; gives subclasses a protected isInit flag that starts true.
 */
using UnityEngine;

public class DataItemBase
{
    protected bool isInit = true;
}
