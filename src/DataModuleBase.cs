/*
 * Base for data modules: the default name is the full runtime type name, and both register hooks
 * do nothing.
 */
using UnityEngine;

public class DataModuleBase
{
    public virtual string GetName()
    {
        return this.GetType().ToString();
    }

    public virtual void OnRegister()
    {

    }

    public virtual void OnUnregister()
    {

    }
}
