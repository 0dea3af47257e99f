using UnityEngine;
/// <summary>
/// 用来跟Android进行交互的通讯类
/// </summary>
public class SDKMessageHandler : MonoBehaviour
{
}
