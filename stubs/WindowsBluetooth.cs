// Windows の Bluetooth LE スタックの代役 (スタブ)。
// この機械には Windows の Bluetooth LE スタックも測定器もないため、プログラムが呼ぶメンバーだけを持ち、
// 測定器 1 台を模擬する: 標準入力 (Console.In) の 1 行を 1 回の通知として送り、入力の終わりで切断する。
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Foundation;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Storage.Streams
{
    public class DataReader
    {
        private byte[] buffer;

        /// <summary>
        /// ReadBytes always copies from the start of the buffer, unlike Windows, whose DataReader
        /// advances its position on each read.
        /// </summary>
        public static DataReader FromBuffer(byte[] buffer) => new DataReader { buffer = buffer };

        public void ReadBytes(byte[] value) => Array.Copy(buffer, value, value.Length);
    }
}

namespace Windows.Devices.Bluetooth
{
    public enum BluetoothCacheMode
    {
        Uncached
    }

    public enum BluetoothConnectionStatus
    {
        Disconnected,
        Connected
    }

    // 模擬する測定器
    public class BluetoothLEDevice : IDisposable
    {
        internal const ulong Address = 0xE4A1C2B3D4F5;
        internal static readonly Guid ServiceUuid = new Guid("6E400001-B5A3-F393-E0A9-E50E24DCCA9E");

        public BluetoothConnectionStatus ConnectionStatus { get; private set; } = BluetoothConnectionStatus.Connected;

        public event TypedEventHandler<BluetoothLEDevice, object> ConnectionStatusChanged;

        public static Task<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress)
        {
            return Task.FromResult(bluetoothAddress == Address ? new BluetoothLEDevice() : null);
        }

        public Task<GattDeviceServicesResult> GetGattServicesForUuidAsync(Guid serviceUuid, BluetoothCacheMode cacheMode)
        {
            var services = serviceUuid == ServiceUuid ? new[] { new GattDeviceService(this) } : new GattDeviceService[0];
            return Task.FromResult(new GattDeviceServicesResult { Services = services });
        }

        internal void Disconnect()
        {
            ConnectionStatus = BluetoothConnectionStatus.Disconnected;
            ConnectionStatusChanged?.Invoke(this, null);
        }

        // この測定器の通知を止める
        public void Dispose()
        {
            if (GattCharacteristic.Notifying?.Service.Device == this)
            {
                GattCharacteristic.Notifying = null;
            }
        }
    }
}

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public enum GattCommunicationStatus
    {
        Success
    }

    public enum GattClientCharacteristicConfigurationDescriptorValue
    {
        Notify
    }

    public class GattDeviceServicesResult
    {
        /// <summary>
        /// Status is always Success here, while Windows reports how the request went.
        /// </summary>
        public GattCommunicationStatus Status => GattCommunicationStatus.Success;
        public IReadOnlyList<GattDeviceService> Services { get; internal set; }
    }

    public class GattCharacteristicsResult
    {
        public GattCommunicationStatus Status => GattCommunicationStatus.Success;
        public IReadOnlyList<GattCharacteristic> Characteristics { get; internal set; }
    }

    public class GattDeviceService : IDisposable
    {
        private static readonly Guid TxUuid = new Guid("6E400003-B5A3-F393-E0A9-E50E24DCCA9E");

        internal GattDeviceService(BluetoothLEDevice device)
        {
            Device = device;
            Session = new GattSession(this);
        }

        internal BluetoothLEDevice Device { get; }

        public GattSession Session { get; }

        public Task<GattCharacteristicsResult> GetCharacteristicsForUuidAsync(Guid characteristicUuid, BluetoothCacheMode cacheMode)
        {
            var characteristics = characteristicUuid == TxUuid ? new[] { new GattCharacteristic(this) } : new GattCharacteristic[0];
            return Task.FromResult(new GattCharacteristicsResult { Characteristics = characteristics });
        }

        // このサービスの通知を止める
        public void Dispose()
        {
            if (GattCharacteristic.Notifying?.Service == this)
            {
                GattCharacteristic.Notifying = null;
            }
        }
    }

    public class GattSession : IDisposable
    {
        private readonly GattDeviceService service;

        internal GattSession(GattDeviceService service)
        {
            this.service = service;
        }

        public void Dispose() => service.Dispose();
    }

    public class GattValueChangedEventArgs
    {
        public byte[] CharacteristicValue { get; internal set; }
    }

    public class GattCharacteristic
    {
        // 通知が有効なキャラクタリスティック (なければ null) と、標準入力を読んでいるか
        internal static GattCharacteristic Notifying;
        private static bool reading;

        internal GattCharacteristic(GattDeviceService service)
        {
            Service = service;
        }

        public GattDeviceService Service { get; }

        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// The descriptor value is ignored and notification is always turned on, unlike Windows,
        /// which writes the value given.
        /// </summary>
        public Task<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue clientCharacteristicConfigurationDescriptorValue)
        {
            Notifying = this;
            if (!reading)
            {
                reading = true;
                new Thread(() => ReadInput(Service.Device)) { IsBackground = true }.Start();
            }
            return Task.FromResult(GattCommunicationStatus.Success);
        }

        // 標準入力の 1 行を 1 回の通知として送り、入力の終わりで測定器を切断する
        private static void ReadInput(BluetoothLEDevice device)
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                GattCharacteristic characteristic = Notifying;
                characteristic?.ValueChanged?.Invoke(characteristic, new GattValueChangedEventArgs { CharacteristicValue = Encoding.ASCII.GetBytes(line) });
            }
            reading = false;
            device.Disconnect();
        }
    }
}

namespace Windows.Devices.Bluetooth.Advertisement
{
    public class BluetoothLEAdvertisement
    {
        public string LocalName { get; internal set; }
        public IList<Guid> ServiceUuids { get; } = new List<Guid>();
    }

    public class BluetoothLEAdvertisementReceivedEventArgs
    {
        public ulong BluetoothAddress { get; internal set; }
        public BluetoothLEAdvertisement Advertisement { get; } = new BluetoothLEAdvertisement();
    }

    // 模擬する測定器を一度だけ見つけるスキャン
    public class BluetoothLEAdvertisementWatcher
    {
        private bool scanning;

        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementReceivedEventArgs> Received;

        /// <summary>
        /// Raises Received at most once, from a worker thread, whereas the Windows watcher keeps
        /// raising it for each advertisement until stopped.
        /// </summary>
        public void Start()
        {
            scanning = true;
            var args = new BluetoothLEAdvertisementReceivedEventArgs { BluetoothAddress = BluetoothLEDevice.Address };
            args.Advertisement.LocalName = "RALNOVEX Stand-in";
            args.Advertisement.ServiceUuids.Add(BluetoothLEDevice.ServiceUuid);
            Task.Run(() =>
            {
                if (scanning)
                {
                    Received?.Invoke(this, args);
                }
            });
        }

        public void Stop() => scanning = false;
    }
}
