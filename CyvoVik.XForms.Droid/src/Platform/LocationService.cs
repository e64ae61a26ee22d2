/*
 * Finds the device's current location and geocodes place names for ILocationService. The
 * constructor connects a GoogleApiClient and builds one balanced-power location request and its
 * settings request. GetMyLocationAsync checks settings, which may show a system dialog whose
 * answer arrives through the activity's ActivityResult event. It then starts fused updates and
 * blocks a pool thread on mLocationEvent until a callback stores a converted location or 10 s
 * pass. Afterwards it stops updates and turns RequestStatus into exceptions. Callbacks and callers
 * share mCurrentLocation, RequestStatus and two ManualResetEventSlim gates.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;

using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;

using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Data.Exceptions;

namespace CyvoVik.XForms.Droid.Platform
{
    public class LocationService : Java.Lang.Object, 
                                   GoogleApiClient.IConnectionCallbacks, 
                                   GoogleApiClient.IOnConnectionFailedListener, 
                                   Android.Gms.Location.ILocationListener,
                                   ILocationService
    {
        /// <summary>
        /// Connected once in the constructor. Every settings check and every update registration
        /// goes through it.
        /// </summary>
        private GoogleApiClient mGoogleApiClient;

        public const long UPDATE_INTERVAL_IN_MILLISECONDS = 10000;
        /// <summary>
        /// Half of the 10000 ms interval, so 5000 ms is the shortest gap at which updates are
        /// delivered.
        /// </summary>
        public const long FASTEST_UPDATE_INTERVAL_IN_MILLISECONDS = UPDATE_INTERVAL_IN_MILLISECONDS / 2;

        /// <summary>
        /// Request code passed to StartResolutionForResult. LocationService_ActivityResult ignores
        /// activity results that carry any other code.
        /// </summary>
        protected const int REQUEST_CHECK_SETTINGS = 1;
        protected LocationRequest mLocationRequest;
        /// <summary>
        /// Lets StartLocationUpdates and StopLocationUpdates register and remove the listener at
        /// most once each. GetMyLocationAsync waits for a location only while this is true.
        /// </summary>
        protected bool mRequestingLocationUpdates = false;
        protected LocationSettingsRequest mLocationSettingsRequest;

        /// <summary>
        /// The latest converted location. OnConnected and OnLocationChanged write it, and
        /// GetMyLocationAsync returns it.
        /// </summary>
        protected Data.Interfaces.Platform.Location mCurrentLocation = null;

        /// <summary>
        /// Outcome of the latest settings check, dialog or wait. ThrowLocationExceptionIfNecessary
        /// maps its failure values to exceptions.
        /// </summary>
        public Data.Interfaces.Platform.LocationRequestStatus RequestStatus { get; private set; } = Data.Interfaces.Platform.LocationRequestStatus.OK;

        /// <summary>
        /// Signalled when a non-null location is stored. It is reset at the start of each
        /// GetMyLocationAsync call.
        /// </summary>
        private ManualResetEventSlim mLocationEvent;
        /// <summary>
        /// Signalled when the settings dialog returns a result. It is reset just before the dialog
        /// is shown.
        /// </summary>
        private ManualResetEventSlim mUserPopUpEvent;
        private const int MAX_LOCATION_WAIT_TIME_IN_MILLISECONDS = 10000;

        /// <summary>
        /// Uses an as cast, so it is null when the Forms context is of any other type.
        /// </summary>
        private MainActivity CurrentActivity
        {
            get { return Xamarin.Forms.Forms.Context as MainActivity; }
        }

        public LocationService()
        {
            mLocationEvent = new ManualResetEventSlim(false);
            mUserPopUpEvent = new ManualResetEventSlim(false);
            CurrentActivity.ActivityResult += LocationService_ActivityResult;

            // Connect only starts the connection. OnConnected runs later and may seed
            // mCurrentLocation from the last known fix.
            BuildGoogleApiClient();
            CreateLocationRequest();
            // Must run after CreateLocationRequest, because it wraps mLocationRequest.
            BuildLocationSettingsRequest();
        }

        /// <summary>
        /// On Ok it sets OK and starts updates. On Canceled it sets USER_CANCELLED. Any other
        /// result code leaves RequestStatus unchanged.
        /// </summary>
        private async void LocationService_ActivityResult(object sender, ActivityResultEventArgs e)
        {
            if (e.RequestCode == REQUEST_CHECK_SETTINGS)
            {
                switch (e.ResultCode)
                {
                    case Result.Ok:
                        System.Console.WriteLine("User agreed to make required location settings changes.");
                        RequestStatus = Data.Interfaces.Platform.LocationRequestStatus.OK;
                        await StartLocationUpdates();
                        break;
                    case Result.Canceled:
                        System.Console.WriteLine("User chose not to make required location settings changes.");
                        RequestStatus = Data.Interfaces.Platform.LocationRequestStatus.USER_CANCELLED;
                        break;
                }
                // Set for every result with this request code, and only after StartLocationUpdates
                // is awaited. So when the user accepts, the waiting check resumes with
                // mRequestingLocationUpdates already true.
                mUserPopUpEvent.Set();
            }           
        }

        public void BuildGoogleApiClient()
        {
            mGoogleApiClient = new GoogleApiClient
                .Builder(global::Xamarin.Forms.Forms.Context)
                .AddApi(LocationServices.API)
                .AddConnectionCallbacks(this)
                .AddOnConnectionFailedListener(this)
                .Build();
            mGoogleApiClient.Connect();
        }

        protected void CreateLocationRequest()
        {
            mLocationRequest = new LocationRequest();
            mLocationRequest.SetInterval(UPDATE_INTERVAL_IN_MILLISECONDS);
            mLocationRequest.SetFastestInterval(FASTEST_UPDATE_INTERVAL_IN_MILLISECONDS);
            mLocationRequest.SetPriority(LocationRequest.PriorityBalancedPowerAccuracy);
        }

        protected void BuildLocationSettingsRequest()
        {
            var builder = new LocationSettingsRequest.Builder();
            builder.AddLocationRequest(mLocationRequest);
            mLocationSettingsRequest = builder.Build();
        }

        protected async Task CheckLocationSettings()
        {
            // Asks the settings API whether the current device settings satisfy
            // mLocationSettingsRequest, then handles the answer.
            var result = await LocationServices.SettingsApi.CheckLocationSettingsAsync(mGoogleApiClient, mLocationSettingsRequest);
            await HandleLocationCheckResult(result);
        }

        /// <summary>
        /// Three status codes are handled. Success starts updates, ResolutionRequired shows the
        /// system dialog and waits for the answer, and SettingsChangeUnavailable marks
        /// UNABLE_TO_ACTIVATE_SETTINGS. Any other code changes nothing, so GetMyLocationAsync skips
        /// its wait.
        /// </summary>
        public async Task HandleLocationCheckResult(LocationSettingsResult locationSettingsResult)
        {
            var status = locationSettingsResult.Status;
            switch (status.StatusCode)
            {
                case LocationSettingsStatusCodes.Success:
                    System.Console.WriteLine("All location settings are satisfied.");
                    RequestStatus = Data.Interfaces.Platform.LocationRequestStatus.OK;
                    await StartLocationUpdates();
                    break;
                case LocationSettingsStatusCodes.ResolutionRequired:
                    System.Console.WriteLine("Location settings are not satisfied. Show the user a dialog toupgrade location settings ");

                    try
                    {
                        // Reset before the dialog is shown so that a signal left by an earlier
                        // dialog can't end this wait at once.
                        mUserPopUpEvent.Reset();
                        // Show the dialog by calling startResolutionForResult(), and check the result
                        // in onActivityResult().
                        status.StartResolutionForResult(CurrentActivity, REQUEST_CHECK_SETTINGS);

                        // Blocks a pool thread rather than the UI thread, which must stay free to
                        // deliver the activity result that ends the wait.
                        await Task.Run(() =>
                        {
                            // Wait for the user to give feedback on the location check
                            WaitForUserToChangeSettings();
                        });

                    }
                    catch (IntentSender.SendIntentException)
                    {
                        System.Console.WriteLine("PendingIntent unable to execute request.");
                        // Updates are never started on this path, so GetMyLocationAsync skips the
                        // wait and throws LocationSettingsCantBeShownException.
                        RequestStatus = Data.Interfaces.Platform.LocationRequestStatus.UNABLE_TO_ACTIVATE_SETTINGS;
                    }
                    break;
                case LocationSettingsStatusCodes.SettingsChangeUnavailable:
                    System.Console.WriteLine("Location settings are inadequate, and cannot be fixed here. Dialog not created.");
                    RequestStatus = Data.Interfaces.Platform.LocationRequestStatus.UNABLE_TO_ACTIVATE_SETTINGS;
                    break;
            }
        }

        protected async Task StartLocationUpdates()
        {
            // Repeated calls while the listener is registered do nothing.
            if (!mRequestingLocationUpdates)
            {
                await LocationServices.FusedLocationApi
                    .RequestLocationUpdates(mGoogleApiClient, mLocationRequest, this);
                // Set only after the registration call has completed.
                mRequestingLocationUpdates = true;
            }
        }

        protected async Task StopLocationUpdates()
        {
            if (mRequestingLocationUpdates)
            {
                await LocationServices.FusedLocationApi.RemoveLocationUpdates(mGoogleApiClient, this);
                mRequestingLocationUpdates = false;
            }
        }

        public async Task StartToReceiveLocationUpdates()
        {
            await CheckLocationSettings();
        }

        public async Task StopReceivingLocationUpdates()
        {
            await StopLocationUpdates();
        }

        /// <summary>
        /// Returns null for a null location. Otherwise it reverse geocodes the point, joins the
        /// first address's lines with spaces, and uses ZoomType.NONE. If geocoding throws or finds
        /// nothing, the name falls back to the coordinates: 40.5 and -3.5 give "[40.5,-3.5]",
        /// formatted with the current culture.
        /// </summary>
        private async Task<Data.Interfaces.Platform.Location> ConvertFrom(Android.Locations.Location location)
        {
            if (location == null)
                return null;

            var geocoder = new Geocoder(Xamarin.Forms.Forms.Context);

            var results = default(System.Collections.Generic.IList<Address>);

            //If Android Device has not Internet connection will raise an exception
            try
            {
                // Asks for at most one address.
                results = await geocoder.GetFromLocationAsync(location.Latitude, location.Longitude, 1);
            }
            catch (Exception)
            {
                //Nothing we can do here
            }

            string name = string.Empty;
            if (results != null && results.Count > 0)
            {
                var address = results.First();

                // MaxAddressLineIndex is the last valid index, hence the +1. It is -1 when the
                // address has no lines, which gives an empty array and an empty name.
                string[] addressValues = new string[address.MaxAddressLineIndex + 1];

                for (int i = 0; i <= address.MaxAddressLineIndex; i++)
                {
                    addressValues[i] = address.GetAddressLine(i);
                }

                name = string.Join(" ", addressValues);
            }
            else
            {
                name = string.Format("[{0},{1}]", location.Latitude, location.Longitude);
            }

            // Takes the same lock on this that GetMyLocationAsync uses when it reads
            // mCurrentLocation.
            lock(this)
            {
                return new Data.Interfaces.Platform.Location(name, location.Latitude, location.Longitude, ZoomType.NONE);
            }
           
        }

        /// <summary>
        /// Maps a failed request status to its exception. OK and any status not listed return
        /// normally.
        /// </summary>
        private void ThrowLocationExceptionIfNecessary()
        {
            switch(RequestStatus)
            {
                case Data.Interfaces.Platform.LocationRequestStatus.LOCATION_TIMED_OUT:
                    throw new LocationRequestTimedOutException();
                case Data.Interfaces.Platform.LocationRequestStatus.UNABLE_TO_ACTIVATE_SETTINGS:
                    throw new LocationSettingsCantBeShownException();
                case Data.Interfaces.Platform.LocationRequestStatus.USER_CANCELLED:
                    throw new LocationRequestCancelledByUserException();
            }
        }

        /// <summary>
        /// Wait with a timeout returns false on expiry instead of throwing, so its result is checked
        /// and a timeout sets RequestStatus to timed out. A timeout therefore ends in the
        /// timed-out exception.
        /// </summary>
        private void WaitForLocationToBeAvailable()
        {
            try
            {
                // Wait returns false once 10000 ms pass without a signal.
                if (!mLocationEvent.Wait(MAX_LOCATION_WAIT_TIME_IN_MILLISECONDS))
                {
                    RequestStatus = Data.Interfaces.Platform.LocationRequestStatus.LOCATION_TIMED_OUT;
                }
            }
            catch (OperationCanceledException)
            {
                RequestStatus = Data.Interfaces.Platform.LocationRequestStatus.LOCATION_TIMED_OUT;
            }
        }

        private void WaitForUserToChangeSettings()
        {
            // Has no timeout, so it blocks until LocationService_ActivityResult signals for this
            // request code.
            mUserPopUpEvent.Wait();
        }

        #region Implementing GoogleApiClient.IConnectionCallbacks

        /// <summary>
        /// Only when nothing is stored yet, it seeds mCurrentLocation from the last known fix. A
        /// non-null result releases a waiting GetMyLocationAsync before any update arrives.
        /// </summary>
        public async void OnConnected(Bundle connectionHint)
        {
            System.Console.WriteLine("Connected to GoogleApiClient");
            if (mCurrentLocation == null)
            {
                mCurrentLocation = await ConvertFrom(LocationServices.FusedLocationApi.GetLastLocation(mGoogleApiClient));
                if (mCurrentLocation != null)
                {
                    mLocationEvent.Set();
                }
            }
        }

        public void OnConnectionSuspended(int cause)
        {
            System.Console.WriteLine("Connection Suspended");
        }
        #endregion

        #region Implementing GoogleApiClient.IOnConnectionFailedListener

        /// <summary>
        /// Only logs the error code; RequestStatus is not changed.
        /// </summary>
        public void OnConnectionFailed(ConnectionResult result)
        {
            System.Console.WriteLine("Connection failed: ConnectionResult.getErrorCode() = " + result.ErrorCode);
        }

        #endregion

        #region Implementing Android.Gms.Location.ILocationListener

        /// <summary>
        /// Each update is geocoded and replaces mCurrentLocation. A null conversion keeps the
        /// earlier value and does not signal.
        /// </summary>
        public async void OnLocationChanged(Android.Locations.Location location)
        {
            mCurrentLocation = await ConvertFrom(location);

            if (mCurrentLocation != null)
            {
                mLocationEvent.Set();
            }

        }

        #endregion

        #region Implementing ILocationService

        /// <summary>
        /// Without AccessCoarseLocation permission it throws InvalidOperationException. When
        /// updates never started and no failure status is set, it returns whatever location was
        /// stored earlier, which may be null.
        /// </summary>
        public async Task<Data.Interfaces.Platform.Location> GetMyLocationAsync()
        {
            if (await PermissionHelper.Instance.CheckPermission(Android.Manifest.Permission.AccessCoarseLocation))
            {
                // Reset so that a signal left by an earlier call doesn't end this call's wait
                // immediately.
                mLocationEvent.Reset();

                try
                {
                    await StartToReceiveLocationUpdates();

                    if(mRequestingLocationUpdates)
                    {
                        await Task.Run(() =>
                        {
                            // Wait for a location to be provided
                            WaitForLocationToBeAvailable();
                        });
                    }
                }
                finally
                {
                    // Runs even when the settings check or the wait throws, so the listener
                    // registration ends with the call.
                    await StopReceivingLocationUpdates();
                }

                // Comes after updates are stopped, so a failure status still unregisters the
                // listener before throwing.
                ThrowLocationExceptionIfNecessary();

                lock (this)
                {
                    return mCurrentLocation;
                }

            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// Forward geocodes the name with ", ES" appended, so "Madrid" is sent as "Madrid, ES". It
        /// builds a Location from the first Spanish result: joined address lines, coordinates, and
        /// a zoom from getAndroidZoom. No match throws LocationNotFoundException, and no permission
        /// throws InvalidOperationException.
        /// </summary>
        public async Task<Data.Interfaces.Platform.Location> GetFromLocationNameAsync(string locationName)
        {
            if (await PermissionHelper.Instance.CheckPermission(Android.Manifest.Permission.AccessCoarseLocation))
            { 
                bool isGeocoderPresent = Geocoder.IsPresent;
                var geocoder = new Geocoder(Xamarin.Forms.Forms.Context);

                // Limiting to ES
                var native = await geocoder.GetFromLocationNameAsync(locationName + ", ES", 1);
                string foundlocationName = locationName;
                double latitude = 0;
                double longitude = 0;
                ZoomType zoom;

                // Only one result is requested, so a first hit from another country leaves the
                // list empty and ends in LocationNotFoundException.
                native = native.Where(x => "ES".Equals(x.CountryCode)).ToList();

                if (native.Count > 0)
                {
                    foundlocationName = string.Empty;
                    var address = native.First();

                    string[] addressValues = new string[address.MaxAddressLineIndex + 1];

                    for (int i = 0; i <= address.MaxAddressLineIndex; i++)
                    {
                        addressValues[i] = address.GetAddressLine(i);
                    }

                    foundlocationName = string.Join(" ", addressValues);

                    latitude = address.Latitude;
                    longitude = address.Longitude;
                    zoom = getAndroidZoom(address);
                }
                else
                {
                    throw new LocationNotFoundException();
                }

                return new Data.Interfaces.Platform.Location(foundlocationName, latitude, longitude, zoom);
            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }

        #endregion

        /// <summary>
        /// Picks the zoom from how specific the address is: no street gives CITY, a street without
        /// a number gives STREET, and both give DOOR.
        /// </summary>
        private ZoomType getAndroidZoom(Address address)
        {
            if (string.IsNullOrEmpty(address.Thoroughfare))
            {
                return ZoomType.CITY;
            }

            if (string.IsNullOrEmpty(address.SubThoroughfare))
            {
                return ZoomType.STREET;
            }

            return ZoomType.DOOR;
        }
    }
}
