/*
 * Talks to one S3 bucket through Cognito identity credentials. It lists object keys under a
 * prefix, picks the newest firmware file by the version fields in its name, and downloads a
 * firmware file to a fixed local path. The constructor builds the S3 client, a TransferUtility on
 * top of it and a single download request, which every DownloadFWFile call reuses by overwriting
 * its bucket, key and path. DownloadFWFile raises OnAWSDownloadStart, and OnAWSDownloadFailed on
 * an exception, while OnAWSDownloadComplete comes from the request's progress event.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using System.Threading;
using Selrinor.Clients.Core.Helpers;
using Xamarin.Forms;
using Selrinor.Clients.Core.Events;

namespace Selrinor.Clients.Core.Services
{
    public class AWSService : IAWSService
    {
        #region Variables

        CognitoAWSCredentials _credentials;
        AmazonS3Client _awss3client;
        string _awsbucketname;
        string _awsregion;
        TransferUtility _transferutil;
        /// <summary>
        /// Shared by every download. Its progress handler is attached once in the constructor, so
        /// only the bucket, key and path change per call.
        /// </summary>
        TransferUtilityDownloadRequest _transferutildownloadreq;
        IAnalyticsManager _analyticsmanager;

        #endregion Variables

        #region Constructor

        public AWSService(IAnalyticsManager analyticsmgr)
        {
            _awsregion = "us-east-1";

            _analyticsmanager = analyticsmgr;

            _credentials = new CognitoAWSCredentials("YOUR_COGNITO_IDENTITY_POOL_ID", RegionEndpoint.USEast1); 
            _awsbucketname = "example-bucket";


            // AWSConfigs values are process-wide and apply to every SDK client created afterwards,
            // not only this one. Clock-skew correction lets signed requests succeed when the
            // device clock is off.
            AWSConfigs.AWSRegion = _awsregion;
            AWSConfigs.CorrectForClockSkew = true;
            // Each request times out after 10 seconds, and errors the SDK treats as retryable are
            // retried up to two times before the exception reaches the caller.
            _awss3client = new AmazonS3Client(_credentials, new AmazonS3Config() { Timeout = TimeSpan.FromSeconds(10) , RegionEndpoint = Amazon.RegionEndpoint.USEast1 , MaxErrorRetry = 2});
            _awss3client.ExceptionEvent += _awss3client_ExceptionEvent;
            _transferutil = new TransferUtility(_awss3client);
            _transferutildownloadreq = new TransferUtilityDownloadRequest();
            _transferutildownloadreq.WriteObjectProgressEvent += TransferUtilDownloadReq_WriteObjectProgressEvent;
        }

        #endregion Constructor

        #region Exception Handlers

        private void _awss3client_ExceptionEvent(object sender, Amazon.Runtime.ExceptionEventArgs e)
        {
        }

        #endregion Exception Handlers

        #region AWS Events
        public event AWSDownloadCompleteEvent OnAWSDownloadComplete;
        public event AWSDownloadFailedEvent OnAWSDownloadFailed;
        public event AWSDownloadStartEvent OnAWSDownloadStart;

        protected virtual void AWSDownloadComplete(AWSDownloadCompleteEventArgs e)
        {
            if (OnAWSDownloadComplete != null)
                OnAWSDownloadComplete(this, e);
        }
        protected virtual void AWSDownloadFailed(AWSDownloadFailedEventArgs e)
        {
            if (OnAWSDownloadFailed != null)
                OnAWSDownloadFailed(this, e);
        }
        protected virtual void AWSDownloadStart(AWSDownloadStartEventArgs e)
        {
            if (OnAWSDownloadStart != null)
                OnAWSDownloadStart(this, e);
        }


        #endregion AWS Events


        /// <summary>
        /// Returns every key that starts with bucketPrefix, across as many listing pages as S3
        /// returns. One 11-second token, created before the loop, limits all pages together rather
        /// than each page. If S3 throws, the keys gathered from earlier pages are still returned,
        /// so an empty list can mean either no matching keys or a failure on the first page.
        /// </summary>
        public async Task<List<string>> ListFilesInBucketWithPrefix(string bucketPrefix)
        {
            List<string> fileNames = new List<string>();
            ListObjectsV2Request listObjectRequest = new ListObjectsV2Request() { BucketName = _awsbucketname, Prefix = bucketPrefix };


            try
            {
                CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(11));
                do
                {
                    var listObjectResponse = await _awss3client.ListObjectsV2Async(listObjectRequest, cts.Token);

                    foreach (S3Object entry in listObjectResponse.S3Objects)
                    {
                        fileNames.Add(entry.Key);

                    }

                    // S3 returns at most one page per call; the next continuation token is carried
                    // forward until IsTruncated is false, and clearing the request ends the loop.
                    if (listObjectResponse.IsTruncated)
                        listObjectRequest.ContinuationToken = listObjectResponse.NextContinuationToken;
                    else
                        listObjectRequest = null;



                } while (listObjectRequest != null);
            }
            catch (AmazonS3Exception)
            {
                //cant get a list of files
                //do not proceed
            }

            return fileNames;


        }

        public async Task<bool> DownloadFWFile(string firmwarefile)
        {

            bool retval = false;


            // The file is always saved as arqfirmware.bin in the platform folder whatever key is
            // downloaded, so every download targets the same local file.
            string savePath = DependencyService.Get<IPlatformSpecificInterface>().GetFolderPath() + "/arqfirmware.bin";
            _transferutildownloadreq.BucketName = "example-bucket";


            // Only an empty string selects the built-in default key. Any other value, including
            // null, is used as the key as is.
            if (firmwarefile != string.Empty)
            {
                _transferutildownloadreq.Key = firmwarefile;
            }
            else
            {
                _transferutildownloadreq.Key = "selrinor_06_01_1A.bin";
            }


            _transferutildownloadreq.FilePath = savePath;
            try
            {
                _analyticsmanager.TrackEvent(EventCategory.Firmware, "DownloadFile", _transferutildownloadreq.Key);
                // Start is raised before the transfer begins; a download that throws raises
                // Failed instead of Complete.
                AWSDownloadStart(new AWSDownloadStartEventArgs());
                await _transferutil.DownloadAsync(_transferutildownloadreq);
                // The returned true and OnAWSDownloadComplete are separate signals; the event
                // comes from the progress callback, not from this method.
                retval = true;
            }
            catch (Exception)
            {
                AWSDownloadFailed(new AWSDownloadFailedEventArgs());
            }
           

            return retval;


        }

        /// <summary>
        /// Only a progress report with IsCompleted set raises OnAWSDownloadComplete; earlier
        /// reports are ignored.
        /// </summary>
        private void TransferUtilDownloadReq_WriteObjectProgressEvent(object sender, WriteObjectProgressArgs e)
        {
            if (e.IsCompleted )
            {
                AWSDownloadComplete(new AWSDownloadCompleteEventArgs());
            }
        }


        #region Firmware

        /// <summary>
        /// Returns four entries: the three version fields of the newest firmware file and its full
        /// name, e.g. "06", "01", "1A", "selrinor_06_01_1A.bin".
        /// </summary>
        public async Task<List<string>> GetLargestVersionFileWithPrefix(string bucketPrefix)
        {
            List<string> highestFWVersionFiles = new List<string>();
            List<string> fileNames = new List<string>();
            
            // Unlike ListFilesInBucketWithPrefix, this examines only the single response of one
            // listing call and follows no continuation token.
            ListObjectsV2Request listObjectRequest = new ListObjectsV2Request() { BucketName = _awsbucketname, Prefix = bucketPrefix };
      
            CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(20));

            var ct = cts.Token;

            // The token and the Wait below both use 20 seconds. The token asks the SDK to cancel,
            // while Wait stops waiting even if the call has not returned.
            TimeSpan tstimeout = TimeSpan.FromSeconds(20);


            // The outer task starts a long-running inner task for the listing and waits up to
            // tstimeout for it. A timeout becomes a response whose Name is "time out", so the
            // check after Wait can tell it apart.
            Task<ListObjectsV2Response> tsk = new Task<ListObjectsV2Response>(() =>
             {
                 Task<ListObjectsV2Response> listTask = new Task<ListObjectsV2Response>(() =>
                 {

                     try
                     {
                         return _awss3client.ListObjectsV2Async(listObjectRequest, ct).Result;
                     }
                     catch (Exception e)
                     {
                         // Failures are returned as a response whose Name holds the exception
                         // text and that has no OK status, so they end below like a timeout.
                         ListObjectsV2Response returnobj = new ListObjectsV2Response();
                         returnobj.Name = e.ToString();
                         return returnobj;
                     }

                 }, TaskCreationOptions.LongRunning);

                 listTask.Start();

                 if (listTask.Wait(tstimeout))
                 {
                     //completed successfully.....
                     return listTask.Result;
                 }
                 else {
                     ListObjectsV2Response returnobj = new ListObjectsV2Response();
                     returnobj.Name = "time out";
                     return returnobj;
                 }

             });

            tsk.Start();
            // Waits on the outer task without a timeout, which blocks the calling thread; the
            // inner Wait bounds this to about 20 seconds.
            tsk.Wait();

            // On timeout or a failed listing an empty list is returned instead of the four-entry
            // result.
            if (tsk.Result.Name == "time out" || tsk.Result.HttpStatusCode != System.Net.HttpStatusCode.OK)
                return fileNames;



            List<string> fwFilesList = new List<string>();

            foreach (S3Object entry in tsk.Result.S3Objects)
            {
                // A key such as "Selrinor_06_01_1A.bin" passes this case-insensitive test but
                // keeps its prefix after the case-sensitive Replace. It then splits into four
                // parts and is skipped.
                if (entry.Key.StartsWith("selrinor_", StringComparison.OrdinalIgnoreCase))
                {
                    // Only names of the form selrinor_X_Y_Z.bin with exactly three fields are
                    // accepted; any other name in the prefix is skipped.
                    if (entry.Key.Replace(".bin", "").Replace("selrinor_", "").Split('_').Length == 3)
                        fwFilesList.Add(entry.Key);

                }
            }

            string max1 = string.Empty; //HH
            string max2 = string.Empty; //MM
            string max3 = string.Empty; //LL
            string maxfilename = string.Empty;

            foreach (string s in fwFilesList)
            {
                string[] versionFields = s.Replace(".bin", "").Replace("selrinor_", "").Split('_');

                if (versionFields.Length != 3)
                {
                    continue;
                }

                string n1 = versionFields[0];
                string n2 = versionFields[1];
                string n3 = versionFields[2];
                if (max1 == string.Empty)
                {
                    max1 = n1;
                    max2 = n2;
                    max3 = n3;
                }


                // Fields are read as hexadecimal, so "1A" counts as 26 and beats "19" (25). With
                // the maximum at 06_01_1A, file 06_02_05 wins at the second test (02 > 01 and 06
                // >= 06), while 06_01_09 loses every test.
                if (Convert.ToInt32(n1,16) > Convert.ToInt32(max1,16))
                {
                    max1 = n1;
                    max2 = n2;
                    max3 = n3;
                }      
                else if (Convert.ToInt32(n2, 16) > Convert.ToInt32(max2, 16) && Convert.ToInt32(n1, 16) >= Convert.ToInt32(max1, 16))
                {
                    max1 = n1;
                    max2 = n2;
                    max3 = n3;
                }
                else if (Convert.ToInt32(n3, 16) > Convert.ToInt32(max3, 16) && Convert.ToInt32(n2, 16) >= Convert.ToInt32(max2, 16) && Convert.ToInt32(n1, 16) >= Convert.ToInt32(max1, 16))
                {
                    max1 = n1;
                    max2 = n2;
                    max3 = n3;
                }
            }

            // With no matching files all three fields stay empty and the name becomes
            // "selrinor___.bin".
            maxfilename = "selrinor_" + max1 + "_" + max2 + "_" + max3 + ".bin";

            highestFWVersionFiles.Add(max1);
            highestFWVersionFiles.Add(max2);
            highestFWVersionFiles.Add(max3);
            highestFWVersionFiles.Add(maxfilename);


            _analyticsmanager.TrackEvent(EventCategory.Firmware, "NewestFWFile", maxfilename);
              

            return highestFWVersionFiles;

        }

        #endregion Firmware


    }
}
