// Stand-in for AWSSDK.CognitoIdentity (the sign-in service that hands an identity pool's keys to
// the app). It hands out the keys in the settings AWS_ACCESS_KEY_ID and AWS_SECRET_ACCESS_KEY,
// read at each request, and prints the pool and key the first time it does.
using System;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AWSCredentials
    {
        readonly string _identityPoolId;
        readonly RegionEndpoint _region;
        string _shownKey;

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            _identityPoolId = identityPoolId;
            _region = region;
        }

        public override ImmutableCredentials GetCredentials()
        {
            var accessKey = Environment.GetEnvironmentVariable("AWS_ACCESS_KEY_ID");
            var secretKey = Environment.GetEnvironmentVariable("AWS_SECRET_ACCESS_KEY");
            if (string.IsNullOrEmpty(accessKey) || string.IsNullOrEmpty(secretKey))
            {
                throw new AmazonClientException("No credentials for identity pool " + _identityPoolId + ": AWS_ACCESS_KEY_ID and AWS_SECRET_ACCESS_KEY are not set.");
            }
            if (_shownKey != accessKey)
            {
                _shownKey = accessKey;
                Console.WriteLine("[cognito] identity pool " + _identityPoolId + " (" + _region.SystemName + ") -> access key " + accessKey);
            }
            return new ImmutableCredentials(accessKey, secretKey, null);
        }
    }
}
