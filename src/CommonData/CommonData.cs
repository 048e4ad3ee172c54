using System;

namespace CommonData
{
    public struct ClinetVersionInfo
    {
        public byte ServerType;
        public Int64 client_version;
        public string client_string_version;
        public string server_string_version;
    }

    public enum e_ClientPlatform
    {
        /// <summary>
        /// The numbers are fixed, and gaps such as 14, 16 and 17 are unused, so a value can be
        /// stored or sent as an integer.
        /// </summary>
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WiiPlayer = 6,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        PS3 = 9,
        XBOX360 = 10,
        Android = 11,
        NaCl = 12,
        LinuxPlayer = 13,
        FlashPlayer = 15,
        MetroPlayerX86 = 18,
        MetroPlayerX64 = 19,
        MetroPlayerARM = 20,
        WP8Player = 21,
        BB10Player = 22,
        /// <summary>
        /// Implicitly 23, one past the last platform; it marks the end of the range.
        /// </summary>
        max
    };

    /// <summary>
    /// 버전 체크 체크 결과값
    /// </summary>
    public enum eCheckVersion
    {
        /// <summary>
        /// Only eAgreement means the check passed; every other value needs handling before entering
        /// the game.
        /// </summary>
        eAgreement,             // 확인 완료
        eDisagreement,          // 확인 필요
        eOverlap,               // ID 중복됨
        /// <summary>
        /// The client must download the new version before it can continue.
        /// </summary>
        eVersionNotMatch,       // 클라 버전 다름 (다운받아야 됨)
        eNotExistsGameServer,   // 게임서버 없음 (게임서버 확장 필요)
        eServerChecking,        // 점검 중
        eMax
    };
}
