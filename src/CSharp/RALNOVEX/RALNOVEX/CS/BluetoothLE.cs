/*
 * Connects to one BLE device by its address and finds a service and a characteristic by fixed
 * UUIDs. It then turns on notifications and passes each notified payload, decoded as ASCII text,
 * to the callback given to the constructor. Connection results and disconnects go to every
 * subscribed IObserver<int> through SendNotice as ConnectionProcessStatus values cast to int.
 * Exceptions go to them through SendError. ConnectDevice is async void, so callers cannot await it
 * and learn its outcome only through observers, who should subscribe first. The device, service
 * and characteristic fields are set by ConnectDevice and released by DisconnectBleDevice.
 */
using System;
using System.Collections.Generic;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;

namespace EldaZa.RALNOVEX.CS
{
    partial class BluetoothLE : IObservable<int>
    {
        #region コンストラクタ
        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="callbackFunc">コールバック関数</param>
        public BluetoothLE(ReceiveDataEvent callbackFunc)
        {
            // Characteristic_ValueChanged calls this without a null check, so it must be non-null
            // before the first notification arrives.
            ReceiveDataCallback = callbackFunc;
        }
        #endregion
        #region 外部コード
        /// <summary>
        /// 接続処理結果
        /// </summary>
        public enum ConnectionProcessStatus
        {
            /// <summary>
            /// Observers receive these as ints: Success arrives as 0, Disconnect as 1 and CCCDError
            /// as 5.
            /// </summary>
            Success = 0,              // 接続成功
            Disconnect,               // 接続失敗
            PreprocessingError,       // 事前処理に不備あり
            ServiceError,             // サービスの取得に失敗
            CharacteristicError,      // キャラクタリスティックの取得に失敗
            CCCDError                 // 通知設定に失敗                        
        }

        /// <summary>
        /// データ受信のコールバック関数の型(デリゲート)
        /// </summary>
        /// <param name="rcvData">受信データ(文字列)</param>
        public delegate void ReceiveDataEvent(string rcvData);
        #endregion
        #region 内部コード
        /// <summary>
        /// サービスUUID
        /// </summary>
        internal Guid UUID_SERVICE = new Guid("6E400001B5A3F393E0A9E50E24DCCA9E");

        /// <summary>
        /// キャラクタリスティックUUID 受信データのUUID
        /// </summary>
        private Guid UUID_TX_DATA = new Guid("6E400003B5A3F393E0A9E50E24DCCA9E");

        /// <summary>
        /// ペアリングするBLEデバイス
        /// </summary>
        private BluetoothLEDevice bluetoothLeDevice;

        /// <summary>
        /// 選択されたキャラクタリスティック
        /// </summary>
        private GattCharacteristic SelectCharacteristic;

        /// <summary>
        /// Gattサービス
        /// </summary>
        private GattDeviceService gattDeviceService;
        private ReceiveDataEvent ReceiveDataCallback = null;
        /// <summary>
        /// The same list instance is handed to every Unsubscriber, so disposing one removes that
        /// observer from here.
        /// </summary>
        private List<IObserver<int>> m_observers = new List<IObserver<int>>();
        #endregion
        #region 内部関数
        /// <summary>
        /// ペアリング処理
        /// </summary>
        /// <param name="advertisementData">ペアリングデバイスのアドバタイズ情報</param>
        public async void ConnectDevice(Forms.AdvertisementWatcherInformation advertisementData)
        {
            // Only the failure branches change this; on success the notice is sent inside the
            // innermost branch.
            ConnectionProcessStatus procResult = ConnectionProcessStatus.Success;
            // Failures of any awaited call, or indexing an empty service or characteristic list at
            // position 0, reach the catch and go to observers as OnError, not as a status code.
            try
            {
                // デバイス取得(アドバタイズ情報を使用してデバイスを取得)
                bluetoothLeDevice = await BluetoothLEDevice.FromBluetoothAddressAsync(advertisementData.BluetoothDeviceAddress_ulong);
                {
                    //https://msdn.microsoft.com/ja-jp/library/windows/apps/windows.devices.bluetooth.bluetoothledevice.frombluetoothaddressasync
                    // デバイスの取得の判定
                    if (bluetoothLeDevice == null)
                    {
                        // FromBluetoothAddressAsync yields null when no device is found for the
                        // address.
                        procResult = ConnectionProcessStatus.PreprocessingError;
                    }
                    else
                    {
                        // サービス取得 ※Uncachedモードで取得 (GattServices : サービス一覧 Uuid:一致するサービスの取得)
                        GattDeviceServicesResult result = await bluetoothLeDevice.GetGattServicesForUuidAsync(UUID_SERVICE, BluetoothCacheMode.Uncached);
                        // サービスの取得の判定
                        if (result.Status == GattCommunicationStatus.Success)
                        {
                            // 0番目のサービスを取得
                            gattDeviceService = result.Services[0];

                            // キャラクタリスティック取得 ※Uncachedモードで取得(Characteristics : キャラクタリスティック一覧)
                            GattCharacteristicsResult result_char = await gattDeviceService.GetCharacteristicsForUuidAsync(UUID_TX_DATA, BluetoothCacheMode.Uncached);
                            // キャラクタリスティック取得の判定
                            if (result_char.Status == GattCommunicationStatus.Success)
                            {
                                // 0番目のキャラクタリスティック取得
                                SelectCharacteristic = result_char.Characteristics[0];
                                // データ受信時のイベント追加　（値が変更された時に動作する）
                                SelectCharacteristic.ValueChanged += Characteristic_ValueChanged;

                                // CCCD(通知設定の記述子)を書き込む
                                GattCommunicationStatus status = await SelectCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
                                // 接続状態変化イベント追加
                                bluetoothLeDevice.ConnectionStatusChanged += DeviceConnectEvent;
                                // 入力受付ストリームの起動を通知
                                SendNotice((int)ConnectionProcessStatus.Success);
                            }
                            else
                            {
                                // キャラクタリスティックの取得に失敗
                                procResult = ConnectionProcessStatus.CharacteristicError;
                            }
                        }
                        else
                        {
                            // サービスの取得に失敗
                            // 事前準備の解放
                            bluetoothLeDevice.Dispose();
                            // Clearing the field keeps a later DisconnectBleDevice from disposing
                            // the device a second time.
                            bluetoothLeDevice = null;
                            procResult = ConnectionProcessStatus.ServiceError;
                        }
                    }
                    // プリプロセスエラー or サービスの取得に失敗　の場合は結果を通知する
                    if ((procResult == ConnectionProcessStatus.PreprocessingError) || (procResult == ConnectionProcessStatus.ServiceError))
                    {
                        // For these two errors no service or characteristic is held and the device
                        // is already null, so there is nothing to release before reporting.
                        SendNotice((int)procResult);
                    }
                    else if (procResult != ConnectionProcessStatus.Success)
                    {
                        // CharacteristicError means the device and service were already acquired,
                        // so they are released before the status goes out.
                        DisconnectBleDevice();
                        SendNotice((int)procResult);
                    }
                }
            }
            catch (Exception ex)
            {
                // Observers get OnError here.
                SendError(ex);
            }
        }
        // データ受信時のイベント　（値が変更された時）
        private void Characteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            // The array is sized to the payload, so an empty notification yields an empty string.
            byte[] data = new byte[args.CharacteristicValue.Length];

            // バッファ内のデータを読み取る(bit)
            DataReader.FromBuffer(args.CharacteristicValue).ReadBytes(data);

            // データを文字列に変換
            string text = System.Text.Encoding.ASCII.GetString(data);
            // Runs on whichever thread raises ValueChanged.
            ReceiveDataCallback(text);
        }

        // 接続状態変化時のイベント　（切断されたら通知する）
        private void DeviceConnectEvent(BluetoothLEDevice sender, object args)
        {
            // Only the Disconnected state is reported; other connection changes are ignored.
            if (sender.ConnectionStatus == BluetoothConnectionStatus.Disconnected)
            {
                SendNotice((int)ConnectionProcessStatus.Disconnect);
            }
        }
        #endregion
        /// <summary>
        /// Bluetooth接続解除(外部可視関数)
        /// </summary>
        public void DisconnectBleDevice()
        {
            // 接続済みであれば切断する

            if (SelectCharacteristic != null)
            {
                // The characteristic's session and service are disposed first, then the stored
                // service and the device.
                SelectCharacteristic?.Service?.Session?.Dispose();
                // service
                SelectCharacteristic?.Service?.Dispose();
            }

            if (gattDeviceService != null)
            {
                gattDeviceService?.Dispose();
            }

            if (bluetoothLeDevice != null)
            {
                bluetoothLeDevice?.Dispose();
            }
        }

        /// <summary>
        /// メインスレッドに通知させる　※IObservable
        /// </summary>
        /// <param name="status"></param>
        public void SendNotice(int status)
        {
            // An observer must not dispose its subscription inside OnNext, since removing from the
            // list during this foreach throws.
            foreach (var observer in m_observers)
            {
                observer.OnNext(status);
            }
        }

        public void SendError(Exception err)
        {
            foreach (var observer in m_observers)
            {
                observer.OnError(err);
            }
        }

        /// <summary>
        /// Subscribing the same observer twice adds it once but still returns a new Unsubscriber.
        /// </summary>
        public IDisposable Subscribe(IObserver<int> observer)
        {
            if (!m_observers.Contains(observer))
            {
                m_observers.Add(observer);
            }
            return new Unsubscriber(m_observers, observer);
        }

        //! 登録解除処理をするための内部クラス
        //! Disposeパターン
        private class Unsubscriber : IDisposable
        {
            private List<IObserver<int>> m_observers;
            private IObserver<int> m_observer;

            public Unsubscriber(List<IObserver<int>> observers, IObserver<int> observer)
            {
                m_observers = observers;
                m_observer = observer;
            }

            public void Dispose()
            {
                // List.Remove returns false when the item is gone, so a second Dispose has no
                // effect.
                m_observers.Remove(m_observer);
            }
        }
    }

}
