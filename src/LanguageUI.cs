/*
 * Declares a UIBase view that adds no members or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
public class LanguageUI : UIBase
{
}
