using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selrinor.Clients.Core.Events;
using Selrinor.Clients.Core.Helpers;
using Selrinor.Clients.Core.Models;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.Services
{
    /// <summary>
    /// Handles all BLE communication to and from the device
    /// </summary>
    public class BLEDeviceService : IBLEDeviceService
    {
        private IDevice _device;
        private IList<IService> _bledeviceservices;
        private IList<ICharacteristic> _bleservicecharacteristics;
        private string _fwversion;
        private string _firmwarefilename;
        private string _allservicesandchars;

        private int _currentsequence;
        private bool _performingotau;
        private List<byte[]> _packetdata;

        // OTAU reliable write queue vars
        private ConcurrentQueue<OutQueueMessage> _outqueue;
        private ConcurrentQueue<InQueueMessage> _inqueue;

        private IAWSService _awsservice;
        private IAnalyticsManager _analyticsmanager;
        private const int NUMBER_OF_BYTES_TO_READ = 16;
        private DateTime _lastwritetime;
        private DateTime _lastreadtime;

        // Throttle settings for the OTAU speeds
        private int _throttletime;
        private int _missedsequenceId;

        /// <summary>
        /// Class constructor, takes an AWS Service for firmware downloads
        /// </summary>
        public BLEDeviceService(IAWSService awsservice, IAnalyticsManager analyticsmgr)
        {
            _awsservice = awsservice;
            _analyticsmanager = analyticsmgr;
            _packetdata = new List<byte[]>();
            _bleservicecharacteristics = new List<ICharacteristic>();
            _outqueue = new ConcurrentQueue<OutQueueMessage>();
            _inqueue = new ConcurrentQueue<InQueueMessage>();

            WriteQueue();
            ReadQueue();

            // Default reliable write speed
            _throttletime = 1000;
            _performingotau = false;
        }

        /// <summary>
        /// Writes the zero disconnect byte to ensure the device stops reporting the remote
        /// </summary>
        public async Task WriteDisconnectByte()
        {
            // Writes 0xBE to fef7 with response.
            await WriteCharacteristicValue(Constants.Services.OTA_PRIMARY_SERVICE, Constants.Characteristics.suicide_switch_write, new byte[] { 0xBE }, false);
        }

        /// <summary>
        /// Initialize the BLEDeviceService object and start notify on FEF2 and Send the Connect Request.
        /// </summary>
        public async Task Init(IDevice device)
        {
            // Set the variable to test matching characteristic
            // and track first read event
            bool foundnotifychar = false;
            _device = device;

            // Needed to help prevent some android devices from not reading the services properly
            await Task.Delay(500);

            // Look for the notification characteristic to enable notify messages
            try
            {
                _bleservicecharacteristics.Clear();

                _bledeviceservices = await _device.GetServicesAsync();

                // Check to see if no services were returned when reading
                if (_bledeviceservices.Count() == 0)
                {
                    // Needed to help prevent some android devices from not reading the services properly
                    await Task.Delay(500);
                    _bledeviceservices = await _device.GetServicesAsync();
                }

                // Set up all notification characteristics, we don't know what is important yet
                foreach (var service in _bledeviceservices)
                {
                    var foundchars = await service.GetCharacteristicsAsync();
                    foreach (var characteristic in foundchars)
                    {
                        _bleservicecharacteristics.Add(characteristic);

                        if (!foundnotifychar)
                        {
                            // The search runs over every characteristic collected so far, after
                            // each add. The flag stops the handler being subscribed more than
                            // once.
                            var matchingCharacteristic = _bleservicecharacteristics.FirstOrDefault(t => t.Id.ToString().ToLower().Contains(Constants.Characteristics.OTAU_Notify.ToLower()) && t.Service.Id.ToString().ToLower().Contains(Constants.Services.OTA_PRIMARY_SERVICE.ToLower()));
                            if (matchingCharacteristic != null)
                            {
                                // The matching characteristic was found, we do not need to check anymore characteristics
                                foundnotifychar = true;
                                matchingCharacteristic.ValueUpdated += MatchingCharacteristic_ValueUpdated;
                                await matchingCharacteristic.StartUpdatesAsync();
                            }
                        }
                    }
                }

                // Send the Connect Request
                await WriteCharacteristicValue(Constants.Services.OTA_PRIMARY_SERVICE, Constants.Characteristics.Peripheral_Connect, new byte[] { Convert.ToByte(true) }, false);

                // Log out the services and chars to help diagnose issues
                _allservicesandchars = "SERVICES:";
                foreach (var service in _bledeviceservices)
                {
                    _allservicesandchars = _allservicesandchars + Environment.NewLine + service.Id.ToString();
                }

                // This header is added without a preceding newline, so it follows the last service
                // id on the same line.
                _allservicesandchars += "CHARACTERISTICS:";
                foreach (var characteristic in _bleservicecharacteristics)
                {
                    _allservicesandchars = _allservicesandchars + Environment.NewLine + characteristic.Id.ToString();
                }
            }
            catch (Exception ex)
            {
                _analyticsmanager.TrackEvent(EventCategory.Error, "BLEDeviceService_Init", ex.Message);
            }
        }

        /// <summary>
        /// Firmware file to download from the AWS Service
        /// </summary>
        public async Task DownloadFirmware()
        {
            await _awsservice.DownloadFWFile(_firmwarefilename);
        }

        /// <summary>
        /// Write a DIP configuration to the device
        /// </summary>
        public async Task WriteDIPConfiguration(int dipPositionCount, int dipSwitchCount, List<int> dipValues)
        {
            // Only dipSwitchCount values are copied, and each value is truncated to a byte.
            // dipValues must hold at least that many entries; dipPositionCount is not used.
            byte[] diplist = new byte[dipSwitchCount];

            for (int i = 0; i < dipSwitchCount; i++)
            {
                diplist[i] = (byte)dipValues[i];
            }

            var dipMessage = new BleMessage(Constants.Routes.BTLTE_GATEWAY, Constants.MessageTags.DIP_INFO, diplist);

            // Without Init the write is skipped, but the complete event is still raised after the
            // delay.
            if (_bledeviceservices != null)
            {
                _analyticsmanager.TrackEvent(EventCategory.DIP, "WriteDIPConfig", "");
                await WriteCharacteristicValue(Constants.Services.DIP_SWITCH_SERVICE, Constants.Characteristics.Dip_switch_write, dipMessage.GetData(), false);
            }

            await Task.Delay(1000);

            // Hide the loading bar, force this to occur
            BLEWriteDIPComplete(new BLEWriteDIPCompleteEventArgs());
        }

        /// <summary>
        /// Bootloads the firmware over the air
        /// </summary>
        public async Task BootloadFirmware()
        {
            // Start the bootload progress bar ui
            OTAUImageTransferStart(new OTAUImageTransferStartEventArgs());
            bool fileloaded = await LoadOTAUFile();

            try
            {
                if (fileloaded)
                {
                    await StartUpgradeReq();
                }
                else
                {
                    OTAUImageTransferError(new OTAUImageTransferErrorEventArgs());
                }
            }
            catch (Exception ex)
            {
                _analyticsmanager.TrackEvent(EventCategory.Error, "BLEDeviceService_BootloadFirmware", ex.Message);
            }
        }

        /// <summary>
        /// Check to see if the device needs a firmware update comparing the AWS Service latest version to the device.
        /// </summary>
        /// <returns>
        /// True if we can compare to see if the device needs firmware, false if we can't read the device or check AWS to compare versions
        /// </returns>
        public async Task<bool> CheckForFirmwareUpdate()
        {
            BLECheckFirmwareStart(new BLECheckFirmwareStartEventArgs());
            var successfulcheck = false;

            try
            {
                _firmwarefilename = string.Empty;

                // This brief delay is needed to determine whether or not to show the upgrade screen
                await Task.Delay(100);

                var needfirmwareupdate = false;
                var arqfirmwareversion = await ReadFirmwareVersion();

                var arqversionparms = arqfirmwareversion.Split(new[] { '.' });

                var largestversion = await Task.Run(async () => { return await _awsservice.GetLargestVersionFileWithPrefix("selrinor_"); });

                // An empty or malformed device version leaves needfirmwareupdate false, so no file
                // name is set, and the check does not count as successful.
                if (arqversionparms.Length == 3)
                {
                    var arqmajorversion = arqversionparms[0];
                    var arqminorversion = arqversionparms[1];
                    var arqpatchversion = arqversionparms[2];

                    // Test Major
                    if (Convert.ToInt32(largestversion[0], 16) > Convert.ToInt32(arqmajorversion, 16))
                    {
                        needfirmwareupdate = true;
                    }
                    // Test Minor
                    else if (Convert.ToInt32(largestversion[1], 16) > Convert.ToInt32(arqminorversion, 16)
                        && Convert.ToInt32(largestversion[0], 16) >= Convert.ToInt32(arqmajorversion, 16))
                    {
                        needfirmwareupdate = true;
                    }
                    // Test Patch
                    else if (Convert.ToInt32(largestversion[2], 16) > Convert.ToInt32(arqpatchversion, 16) &&
                        Convert.ToInt32(largestversion[0], 16) >= Convert.ToInt32(arqmajorversion, 16) &&
                        Convert.ToInt32(largestversion[1], 16) >= Convert.ToInt32(arqminorversion, 16))
                    {
                        needfirmwareupdate = true;
                    }
                }

                if (needfirmwareupdate)
                {
                    // Index 3 of the largest version holds the file name; it is set only when an
                    // update is needed, otherwise it stays empty.
                    _firmwarefilename = largestversion[3];
                }

                successfulcheck = arqversionparms.Length == 3;
            }
            catch (Exception)
            {
                BLECheckFirmwareFailed(new BLECheckFirmwareFailedEventArgs());
            }

            // Complete is raised on both success and failure, after Failed if there was one.
            BLECheckFirmwareComplete(new BLECheckFirmwareCompleteEventArgs());
            return successfulcheck;
        }

        /// <summary>
        /// Matching characteristics callback function.  Queues notifications for the read queue.
        /// </summary>
        private void MatchingCharacteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            var status = CgiCommonOtaUpdate.getCgiOtaStatus(e.Characteristic.Value);
            // The first byte of the notification is taken as the response type; an empty value
            // gives 0 and its INVALID_REQUEST status.
            _inqueue.Enqueue(new InQueueMessage() { Characteristic = e.Characteristic, Data = e.Characteristic.Value, Status = status, ResponseType = e.Characteristic.Value.FirstOrDefault() });
        }

        /// <summary>
        /// Loads the firmware file and splits it into fixed size packets
        /// </summary>
        private async Task<bool> LoadOTAUFile()
        {
            var retVal = false;

            try
            {
                // Clear this or there is the potential to
                // get garbage lingering depending on state
                _packetdata.Clear();

                byte[] fileData = DependencyService.Get<IPlatformSpecificInterface>().LoadFileAsBytes("arqfirmware.bin");

                if (fileData != null)
                {
                    int position = 0;
                    using (var ms = new MemoryStream(fileData))
                    {
                        long length = ms.Length;

                        while (position < length)
                        {
                            var newByteArray = new byte[NUMBER_OF_BYTES_TO_READ];
                            var bytesread = await ms.ReadAsync(newByteArray, 0, NUMBER_OF_BYTES_TO_READ);
                            if (bytesread < NUMBER_OF_BYTES_TO_READ)
                            {
                                // A short read happens only at the end of the file; the array is
                                // trimmed so the padding step below can detect the partial chunk.
                                Array.Resize(ref newByteArray, bytesread);
                            }
                            _packetdata.Add(newByteArray);
                            position += NUMBER_OF_BYTES_TO_READ;
                        }

                        // Pad the last packet out to a full packet
                        var lastindex = _packetdata.Count - 1;
                        if (_packetdata[lastindex].Length < NUMBER_OF_BYTES_TO_READ)
                        {
                            var paddedpacket = new byte[NUMBER_OF_BYTES_TO_READ];
                            var lastpacket = _packetdata[lastindex];
                            for (int i = 0; i < _packetdata[lastindex].Length; i++)
                            {
                                paddedpacket[i] = lastpacket[i];
                            }
                            for (int i = _packetdata[lastindex].Length; i < NUMBER_OF_BYTES_TO_READ; i++)
                            {
                                // Padding uses 0xFF. For example, a 35-byte file gives chunks of
                                // 16, 16 and 3 bytes, and the last chunk gets 13 bytes of 0xFF.
                                paddedpacket[i] = 0xFF;
                            }
                            _packetdata[lastindex] = paddedpacket;
                        }
                    }

                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                _analyticsmanager.TrackEvent(EventCategory.Error, "BLEDeviceService_LoadOTAUFile", ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Perform the startup of the OTAU sequence
        /// </summary>
        private async Task StartUpgradeReq()
        {
            // Sequence numbering starts at 1, matching FillOutQueueWithBootImage and GetImageByte.
            // -1 means no packet has been missed yet.
            _currentsequence = 1;
            _missedsequenceId = -1;

            // Default reliable write speed
            _throttletime = 12;

            // Set the targetted product id here
            byte[] imageFileProductIDBytes = GetImageByte(_currentsequence);
            CgiCommonOtaUpdate.SetProductID(imageFileProductIDBytes[11], imageFileProductIDBytes[10]);

            // Only the upgrade request is queued here; the image is queued once the device replies
            // with response type 0x02.
            _performingotau = true;
            _outqueue.Enqueue(new OutQueueMessage() { WriteByte = UpgradeRequest.getUpgradeRequestBytes(), IsImageTxPacket = false, SequenceId = -1 });
        }

        /// <summary>
        /// Get a single binary firmware chunk
        /// </summary>
        private byte[] GetImageByte(int seqnum)
        {
            // Sequence numbers are 1-based. An out-of-range number gives a 1-byte array rather
            // than throwing.
            var i = seqnum - 1;
            if (i < _packetdata.Count)
                return _packetdata[i];
            else
                return new byte[1];
        }

        /// <summary>
        /// Adds the actual binary firmware into the upload queue
        /// </summary>
        private void FillOutQueueWithBootImage(int startSequenceId)
        {
            // Sequence ids are 1-based, so sequence i maps to _packetdata[i - 1], and the loop
            // runs up to and including Count.
            for (var i = startSequenceId; i <= _packetdata.Count(); i++)
            {
                var chunk = _packetdata[i - 1];

                // Only full 16-byte chunks are sent. LoadOTAUFile pads the last chunk, so every
                // chunk it produces passes this test.
                if (chunk.Length == NUMBER_OF_BYTES_TO_READ)  // 16 bytes=total length (1 seq num, 1 DataBlock)
                {
                    // pad the out array
                    var sequenceBytes = BitConverter.GetBytes(i);

                    //  Create the new Byte Array for the post request
                    var imageBlock = new byte[] {CgiCommonOtaUpdate.CGI_OTAU_COMMS_IMAGE_BLOCK_REQUEST,
                    sequenceBytes[0],sequenceBytes[1],sequenceBytes[2],
                    chunk[0],chunk[1],chunk[2],chunk[3],chunk[4],chunk[5],chunk[6],chunk[7],
                    chunk[8],chunk[9],chunk[10],chunk[11],chunk[12],chunk[13],chunk[14],chunk[15]};

                    // Add the Image Block messages
                    if (imageBlock != null)
                    {
                        _outqueue.Enqueue(new OutQueueMessage() { IsImageTxPacket = true, WriteByte = imageBlock, SequenceId = i });
                    }

                    // OTAU Keep-Alive, send a communication update update here every 1000 sequences
                    if (i % 1000 == 0)
                    {
                        _outqueue.Enqueue(new OutQueueMessage() { IsImageTxPacket = false, WriteByte = CommunicationUpdate.getCommunicationUpdateRequestBytes(), SequenceId = -1 });
                    }
                }
            }

            // Transfer complete is queued only after every image packet from the start id onward.
            _outqueue.Enqueue(new OutQueueMessage() { IsImageTxPacket = false, WriteByte = TransferComplete.getTransferCompleteRequestBytes(), SequenceId = -1 });
        }

        /// <summary>
        /// Writes all messages that need to be queued to the device
        /// </summary>
        private void WriteQueue()
        {
            // The timer returns false, so it fires once; each pass schedules the next pass on the
            // main thread, so writes are spaced by the throttle time read when that pass is
            // started.
            Device.StartTimer(TimeSpan.FromMilliseconds(_throttletime),
            () =>
            {
                Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        // Record the time this task starts running
                        _lastwritetime = DateTime.Now;

                        OutQueueMessage outMessage;

                        if (_outqueue.TryDequeue(out outMessage))
                        {
                            if (outMessage.SequenceId > 0)
                            {
                                // If on a count, update the OTAU Image Percentage
                                if (outMessage.SequenceId % 200 == 0)
                                {
                                    // Percent is computed only on every 200th sequence, e.g.
                                    // sequence 400 of 1000 packets gives (400/1000)*100 = 40.
                                    var percentage = (int)(((double)(outMessage.SequenceId) / (double)(_packetdata.Count())) * 100);
                                    OTAUImageTransferPercent(new OTAUImageTransferPercentEventArgs() { Percentage = percentage });
                                }

                                if (outMessage.SequenceId >= _packetdata.Count())
                                {
                                    // This is for finishing the OTAU file upload

                                    // Slow back down for activate image confirmation
                                    _throttletime = 1000;

                                    OTAUImageTransferPercent(new OTAUImageTransferPercentEventArgs() { Percentage = 100 });
                                    OTAUImageTransferComplete(new OTAUImageTransferCompleteEventArgs());
                                }
                            }

                            if (outMessage.IsImageTxPacket)
                            {
                                // Image packets go to fef1 as writes without response for speed;
                                // all control messages go to fef3 with response.
                                await WriteCharacteristicValue(Constants.Services.OTA_PRIMARY_SERVICE, Constants.Characteristics.OTAU_Write_Image, outMessage.WriteByte, true);
                            }
                            else
                            {
                                await WriteCharacteristicValue(Constants.Services.OTA_PRIMARY_SERVICE, Constants.Characteristics.OTAU_Write_Command, outMessage.WriteByte, false);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Slow down to default speeds if there is an issue
                        _throttletime = 1000;
                    }

                    // The next pass is scheduled even after an exception, so the queue is polled
                    // for the whole life of the service.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        WriteQueue();
                    });
                });

                // Returning false stops this timer instance; the chain goes on only through the
                // re-call of WriteQueue at the end of the task.
                return false;
            });
        }

        /// <summary>
        /// Notifications are placed on a FIFO queue so a automatic throttler can be applied
        /// </summary>
        private void ReadQueue()
        {
            // Works like the write loop: a single-shot timer that re-arms itself through the main
            // thread, so notifications are handled one per throttle interval and in arrival order.
            Device.StartTimer(TimeSpan.FromMilliseconds(_throttletime),
            () =>
            {
                Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        // Record the time this task starts running
                        _lastreadtime = DateTime.Now;

                        InQueueMessage inMessage;

                        if (_inqueue.TryDequeue(out inMessage))
                        {
                            await HandleInMessage(inMessage);
                        }
                    }
                    catch (Exception)
                    {
                        // Slow down to default speeds if there is an issue
                        _throttletime = 1000;
                    }

                    // The next pass is scheduled even after a failure, so the read loop never
                    // stops.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ReadQueue();
                    });
                });

                return false;
            });
        }

        /// <summary>
        /// Review the incoming in queue calls
        /// </summary>
        private async Task HandleInMessage(InQueueMessage inMessage)
        {
            // Handle the OTAU File Transfer
            switch (inMessage.Status)
            {
                case CgiOtaResponseStatus.SUCCESSFUL:

                    // Response 0x02 starts the image at sequence 1 at the fastest speed. Response
                    // 0x06 resumes just after the resynced packet and slows the writes by 1 ms for
                    // each resync.
                    if (inMessage.ResponseType == CgiCommonOtaUpdate.CGI_OTAU_COMMS_UPGRADE_RESPONSE)
                    {
                        _throttletime = 6;
                        FillOutQueueWithBootImage(1);
                    }
                    else if (inMessage.ResponseType == CgiCommonOtaUpdate.CGI_OTAU_COMMS_IMAGE_BLOCK_RESYNC_RESPONSE_MSG)
                    {
                        _throttletime++;
                        FillOutQueueWithBootImage(_missedsequenceId + 1);
                    }
                    else if (inMessage.ResponseType == CgiCommonOtaUpdate.CGI_OTAU_COMMS_TRANSFERED_COMPLETE_RESPONSE_MSG)
                    {
                        _performingotau = false;
                        OTAUImageVerifyComplete(new OTAUImageVerifyCompleteEventArgs());
                    }
                    break;

                case CgiOtaResponseStatus.INVALID_REQUEST:

                    // Reset the out queue, we no longer need image packets
                    Selrinor.Clients.Core.Helpers.ConcurrentQueueExtensions.Clear(_outqueue);
                    _performingotau = false;
                    OTAUImageTransferError(new OTAUImageTransferErrorEventArgs());

                    break;

                case CgiOtaResponseStatus.INVALID_SEQUENCE_NUM:

                    // Reset the out queue, we no longer need image packets
                    Selrinor.Clients.Core.Helpers.ConcurrentQueueExtensions.Clear(_outqueue);

                    // Add a delay here to catch and provide a second for the device to respond
                    await Task.Delay(100);

                    // We've missed packets, resend immediately
                    _missedsequenceId = ImageBlock.getReSyncPacketNumberResponse(inMessage.Data);
                    _outqueue.Enqueue(new OutQueueMessage() { WriteByte = ImageBlock.getReSyncImageBlockBytes(_missedsequenceId, GetImageByte(_missedsequenceId)), IsImageTxPacket = false, SequenceId = -1 });

                    break;

                case CgiOtaResponseStatus.TRANSFER_TIMEOUT:

                    // Reset the out queue, we no longer need image packets
                    Selrinor.Clients.Core.Helpers.ConcurrentQueueExtensions.Clear(_outqueue);
                    _performingotau = false;
                    OTAUImageTransferError(new OTAUImageTransferErrorEventArgs());

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Helper method for writing the value to the characteristic
        /// </summary>
        private async Task WriteCharacteristicValue(string bleService, string bleCharacteristic, byte[] theMessage, bool writeWithoutResponse)
        {
            // Services and characteristics are matched by a case-insensitive substring of their
            // id. If none match, the write is silently skipped. It throws if Init has not set the
            // service list.
            if (_bledeviceservices.FirstOrDefault(x => x.Id.ToString().ToLower().Contains(bleService.ToLower())) != null)
            {
                var matchingCharacteristic = _bleservicecharacteristics.FirstOrDefault(t => t.Id.ToString().ToLower().Contains(bleCharacteristic.ToLower()) && t.Service.Id.ToString().ToLower().Contains(bleService.ToLower()));
                if (matchingCharacteristic != null)
                {
                    if (writeWithoutResponse)
                    {
                        matchingCharacteristic.WriteType = CharacteristicWriteType.WithoutResponse;
                    }
                    else
                    {
                        matchingCharacteristic.WriteType = CharacteristicWriteType.WithResponse;
                    }
                    await matchingCharacteristic.WriteAsync(theMessage);
                }
            }
        }

        /// <summary>
        /// Reads the firmware version for the device
        /// </summary>
        /// <returns>The selrinor firmware version (major.minor.patch).</returns>
        private async Task<string> ReadFirmwareVersion()
        {
            // This brief delay is needed to determine whether or not to show the upgrade screen
            await Task.Delay(1);

            // With no fef0 service or fef4 characteristic, an empty version is returned; the
            // caller then treats it as not comparable.
            if (_bledeviceservices.FirstOrDefault(x => x.Id.ToString().ToLower().Contains(Constants.Services.OTA_PRIMARY_SERVICE.ToLower())) != null)
            {
                var matchingCharacteristic = _bleservicecharacteristics.FirstOrDefault(t => t.Id.ToString().ToLower().Contains(Constants.Characteristics.Peripheral_Firmware_Version.ToLower()) && t.Service.Id.ToString().ToLower().Contains(Constants.Services.OTA_PRIMARY_SERVICE.ToLower()));
                if (matchingCharacteristic != null)
                {
                    await matchingCharacteristic.ReadAsync();
                    byte[] theBytes = matchingCharacteristic.Value;
                    if (theBytes != null)
                    {
                        var version = SetVersionFromHex(theBytes);
                        _analyticsmanager.TrackEvent(EventCategory.BLEScan, "ReadFirmware", version);
                        return version;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets the version from the firmware version characteristic to a readable format.
        /// </summary>
        /// <returns>The readable version.</returns>
        /// <param name="inputBytes">Hex Bytes From Device.</param>
        private string SetVersionFromHex(byte[] inputBytes)
        {
            if (inputBytes != null)
            {
                try
                {
                    // Each byte is shown in hexadecimal without leading zeros; for example, bytes
                    // 1, 10 and 3 give "1.A.3". Fewer than 3 bytes lands in the catch and yields
                    // an empty string.
                    var major = inputBytes[0].ToString("X");
                    var minor = inputBytes[1].ToString("X");
                    var patch = inputBytes[2].ToString("X");
                    var returnString = (major + "." + minor + "." + patch);
                    _fwversion = returnString;
                    return returnString;
                }
                catch (Exception)
                {
                    _fwversion = string.Empty;
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        #region Events

        // Firmware Update Events ~ SET

        public event BLECheckFirmwareCompleteEvent OnBLECheckFirmwareComplete;

        public event BLECheckFirmwareFailedEvent OnBLECheckFirmwareFailed;

        public event BLECheckFirmwareStartEvent OnBLECheckFirmwareStart;

        protected virtual void BLECheckFirmwareComplete(BLECheckFirmwareCompleteEventArgs e)
        {
            if (OnBLECheckFirmwareComplete != null)
            {
                OnBLECheckFirmwareComplete(this, e);
            }
        }

        protected virtual void BLECheckFirmwareFailed(BLECheckFirmwareFailedEventArgs e)
        {
            if (OnBLECheckFirmwareFailed != null)
            {
                OnBLECheckFirmwareFailed(this, e);
            }
        }

        protected virtual void BLECheckFirmwareStart(BLECheckFirmwareStartEventArgs e)
        {
            if (OnBLECheckFirmwareStart != null)
            {
                OnBLECheckFirmwareStart(this, e);
            }
        }

        // DIP Write Events ~ SET

        public event BLEWriteDIPCompleteEvent OnBLEWriteDIPComplete;

        protected virtual void BLEWriteDIPComplete(BLEWriteDIPCompleteEventArgs e)
        {
            if (OnBLEWriteDIPComplete != null)
            {
                OnBLEWriteDIPComplete(this, e);
            }
        }

        // OTAU File Transfer Events ~ SET

        public event OTAUImageTransferErrorEvent OnOTAUImageTransferError;

        public event OTAUImageTransferStartEvent OnOTAUImageTransferStart;

        public event OTAUImageTransferWarningEvent OnOTAUImageTransferWarning;

        public event OTAUImageTransferCompleteEvent OnOTAUImageTransferComplete;

        public event OTAUImageTransferPercentEvent OnOTAUImageTransferPercent;

        protected virtual void OTAUImageTransferError(OTAUImageTransferErrorEventArgs e)
        {
            if (OnOTAUImageTransferError != null)
            {
                OnOTAUImageTransferError(this, e);
            }
        }

        protected virtual void OTAUImageTransferStart(OTAUImageTransferStartEventArgs e)
        {
            if (OnOTAUImageTransferStart != null)
            {
                OnOTAUImageTransferStart(this, e);
            }
        }

        protected virtual void OTAUImageTransferWarning(OTAUImageTransferWarningEventArgs e)
        {
            if (OnOTAUImageTransferWarning != null)
            {
                OnOTAUImageTransferWarning(this, e);
            }
        }

        protected virtual void OTAUImageTransferComplete(OTAUImageTransferCompleteEventArgs e)
        {
            if (OnOTAUImageTransferComplete != null)
            {
                OnOTAUImageTransferComplete(this, e);
            }
        }

        protected virtual void OTAUImageTransferPercent(OTAUImageTransferPercentEventArgs e)
        {
            if (OnOTAUImageTransferPercent != null)
            {
                OnOTAUImageTransferPercent(this, e);
            }
        }

        public event OTAUImageVerifyCompleteEvent OnOTAUImageVerifyComplete;

        protected virtual void OTAUImageVerifyComplete(OTAUImageVerifyCompleteEventArgs e)
        {
            if (OnOTAUImageVerifyComplete != null)
            {
                OnOTAUImageVerifyComplete(this, e);
            }
        }

        #endregion Events

        #region Some Getters and Setters

        /// <summary>
        /// Add a message to the client queue
        /// </summary>
        public void AddInQueueMessage(InQueueMessage inqueueMsg)
        {
            _inqueue.Enqueue(inqueueMsg);
        }

        /// <summary>
        /// Returns the IDevice reference so we can check the state.
        /// </summary>
        /// <value>IDevice</value>
        public IDevice BleDevice => _device;

        /// <summary>
        /// Gets the SELRINOR Firmware version number.  You must call ReadFirmwareVersion to obtain this ... this is read from characteristic.
        /// </summary>
        /// <value>The fw version.</value>
        public string FwVersion => _fwversion;

        public string FirmwareFilename => _firmwarefilename;

        public string AllServicesAndChars => _allservicesandchars;

        public bool PerformingOTAU => _performingotau;

        #endregion Some Getters and Setters
    }
}
