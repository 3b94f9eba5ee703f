using System;

namespace EldaZa.RALNOVEX.Forms
{
    /// <summary>
    /// アドバタイズ情報を保持する
    /// </summary>
    public class AdvertisementWatcherInformation
    {
        /// <summary>
        /// Bluetooth端末アドレス(文字列)
        /// </summary>
        public string BluetoothDeviceAddress_string { get; set; }

        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// サービスUUID
        /// </summary>
        public Guid ServiceUuid { get; set; }

        /// <summary>
        /// Bluetooth端末アドレス（16進数)
        /// </summary>
        public ulong BluetoothDeviceAddress_ulong { get; set; }

        /// <summary>
        /// 初期化関数
        /// </summary>
        public void Clear()
        {
            // Resets to the values a new instance has: null strings, Guid.Empty and address 0.
            // Both address forms describe one device, so they are cleared together.
            BluetoothDeviceAddress_string = null;
            Name = null;
            ServiceUuid = Guid.Empty;
            BluetoothDeviceAddress_ulong = 0;
        }
    }
}
