using UnityEngine;

// 시스템 메시지 종류
public enum E_SYS_MESSAGE
{
    dropitem,
    notification,
    questitem,
    getItem,
    /// <summary>
    /// Used as the count of message kinds, so new kinds go above it.
    /// </summary>
    max
}
