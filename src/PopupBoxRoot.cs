/*
 * An empty view used as the parent for every popup dialog and tip.
 */
using UnityEngine;

public class PopupBoxRoot : UIBase
{
  
}
