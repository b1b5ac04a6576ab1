using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using AndroidX.Biometric;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Java.Util.Concurrent;
using Microsoft.Maui.ApplicationModel;
using DrameLix.Authentication.Biometric;
using DrameLix.Platforms.Android.Authentication.Fingerprint;
using NorroTor;

namespace DrameLix.Platforms.Android.Authentication.Biometric;

/// <summary>
/// Manages the Fingerprint authentication and process.
/// </summary>
public class AndroidBiometricManager : IBiometricManager
{
    private const String PREFERENCES_STORE_NAME = "FingerPrintHelperStore";

    private readonly Context                 _context;
    private readonly IBiometricManagerUtils  _biometricManagerUtils;
    private readonly BiometricManager?       _biometricManager;

    private CancellationSignal?                                _cancellationSignal;
    private Action<BiometricErrorState, String>?               _onErrorActionWrapper;
    private Boolean                                            _isUserEnrolled;
    private Boolean                                            _hasSystemPermission;

    private readonly Regex _nameRegex = new( "inst_(.+)_v" );

    /// <summary>
    /// Any failure creating the BiometricManager leaves it null, and CheckCapabilities then reports
    /// no sensor, no permission and no enrolment.
    /// </summary>
    public AndroidBiometricManager( Context context, IBiometricManagerUtils biometricManagerUtils )
    {
        _biometricManagerUtils = biometricManagerUtils;
        _context               = context;
        try
        {
            _biometricManager = BiometricManager.From( _context );
            CheckCapabilities();
        }
        catch
        {
            _biometricManager = null;
        }
    }
    
    /// <summary>
    /// Android does not support FaceId, only Android 10 or higher has support for FaceId via BiometricPrompt and this supports all kind of biometric authentication.
    /// </summary>
    public Boolean HasFaceId => false;

    /// <summary>
    /// Is true when currently authenticating else false.
    /// </summary>
    public Boolean IsAuthenticating { get; private set; }

    /// <summary>
    /// Is true when the device has a biometric sensor else false.
    /// </summary>
    public Boolean HasBiometricSensor { get; private set; }

    /// <summary>
    /// Is true when a fingerprint is enrolled on the device else false.
    /// </summary>
    public Boolean IsUserEnrolled
    {
        get
        {
            CheckCapabilities();
            return _isUserEnrolled;
        }
    }

    /// <summary>
    /// Is true if the application has permission to read the device's biometric sensor.
    /// </summary>
    public Boolean HasSystemPermission
    {
        get
        {
            CheckCapabilities();
            return _hasSystemPermission;
        }
    }

    /// <summary>
    /// Starts the biometric authentication process.
    /// </summary>
    /// <param name="reason">The reason why the authentication is started (displayed to the user)</param>
    /// <param name="installationFileName">The filename of the current installation.</param>
    /// <param name="onAuthenticationSuccessAction">On authentication success with the user keyfile.</param>
    /// <param name="onPinDecryptSuccessAction">On successfully decrypted pincode.</param>
    /// <param name="onErrorAction">On error occurred.</param>
    public void StartAuthentication( String reason, String installationFileName, Action onAuthenticationSuccessAction, Action<String> onPinDecryptSuccessAction, Action<BiometricErrorState, String> onErrorAction )
    {
        CryptoObjectHelper          cryptoObjectHelper    = new();
        _cancellationSignal = new CancellationSignal();

        Byte[]   userKey        = new Byte[10];
        RandomNumberGenerator.Fill( userKey );

        // The wrapper is built before the guard checks so that every early exit reports through
        // the same path. A cancelled prompt that ends as AuthenticationIncomplete is reported as
        // Canceled instead.
        _onErrorActionWrapper = ( errorState, errorMessage ) =>
        {
            if( _cancellationSignal?.IsCanceled == true && errorState == BiometricErrorState.AuthenticationIncomplete )
            {
                errorState = BiometricErrorState.Canceled;
            }
            // AuthenticationFailed is a single rejected finger while the prompt stays open, so the
            // running state is kept. AuthenticationAlreadyRunning concerns the session that is still
            // running, so it keeps the running state too. Every other error ends the session.
            if( errorState != BiometricErrorState.AuthenticationFailed && errorState != BiometricErrorState.AuthenticationAlreadyRunning )
            {
                IsAuthenticating      = false;
                _cancellationSignal      = null;
            }
            onErrorAction.Invoke( errorState, errorMessage );
        };

        if( IsAuthenticating )
        {
            _onErrorActionWrapper.Invoke( BiometricErrorState.AuthenticationAlreadyRunning, "Authentication already started." );
            return;
        }

        // HasBiometricSensor is read here before CheckCapabilities refreshes it, so it holds the
        // value from the last check.
        if( !HasBiometricSensor )
        {
            _onErrorActionWrapper.Invoke( BiometricErrorState.HardwareUnavailable, "Device has no fingerprint sensor." );
            return;
        }

        CheckCapabilities();

        if( !_hasSystemPermission )
        {
            _onErrorActionWrapper.Invoke( BiometricErrorState.NoPermission, "No system permission." );
            return;
        }

        if( !_isUserEnrolled )
        {
            _onErrorActionWrapper.Invoke( BiometricErrorState.NotEnrolled, "No enrolled fingerprints." );
            return;
        }

        try
        {
            // The flag is set before the prompt is built so that a second call is rejected while
            // this one runs. The catch below clears it again.
            IsAuthenticating = true;

            var promptInfo = new BiometricPrompt.PromptInfo.Builder()
                .SetTitle( _context.ApplicationInfo!.NonLocalizedLabel )
                .SetDescription( reason )
                .SetNegativeButtonText( "Authenticatie met wachtwoord" )
                .SetAllowedAuthenticators( BiometricManager.Authenticators.BiometricStrong ).Build();

            var authenticationCallback = new BiometricAuthenticationCallback(
                encryptedBytes =>
                {
                    IsAuthenticating      = false;
                    _cancellationSignal      = null;
                    _ = BitConverter.ToString( encryptedBytes );
                    onAuthenticationSuccessAction.Invoke();

                    Task.Run( () =>
                    {
                        String      pincode       = "";
                        Boolean     decryptedPin = false;
                        try
                        {
                            pincode = GetPinCodeFromStore( installationFileName );
                            decryptedPin = true;
                        }
                        catch( Exception exception )
                        {
                            // This goes to the caller's action directly, not through the wrapper,
                            // because the session has already been cleared.
                            onErrorAction.Invoke( BiometricErrorState.AuthenticationCompletedPincodeDecryptionFailed, exception.Message );
                        }
                        if( decryptedPin )
                        {
                            onPinDecryptSuccessAction.Invoke( pincode );
                        }
                    } );
                },
                _onErrorActionWrapper,
                userKey );

            BiometricPrompt.CryptoObject? cryptoObject = cryptoObjectHelper.BuildBiometricCryptoObject();

            // BiometricPrompt needs a FragmentActivity host. Any other current activity ends in
            // the Unknown error below.
            if( Platform.CurrentActivity is not FragmentActivity fragmentActivity )
            {
                throw new ApplicationException("FragmentActivity not available");
            }
            IExecutor mainExecutor = ContextCompat.GetMainExecutor(_context)
                                    ?? throw new ApplicationException("MainExecutor not available");
            var biometricPrompt = new BiometricPrompt(
                fragmentActivity,
                mainExecutor,
                authenticationCallback );
            biometricPrompt.Authenticate( promptInfo, cryptoObject );
        }
        catch( Exception )
        {
            IsAuthenticating = false;
            _onErrorActionWrapper.Invoke( BiometricErrorState.Unknown, "Exception occurred creating BiometricPrompt" );
        }
    }

    /// <summary>
    /// Cancels the biometric authentication process.
    /// </summary>
    public void CancelAuthentication()
    {
        // With no session running, the error goes to the wrapper from the last
        // StartAuthentication, if there was one. Before any start, the call does nothing.
        if( !IsAuthenticating )
        {
            _onErrorActionWrapper?.Invoke( BiometricErrorState.AuthenticationNotRunning, "Authentication not running, cannot cancel." );
            return;
        }

        // IsAuthenticating is cleared here, but the later cancel error from the prompt still
        // passes through the wrapper, which maps it to Canceled.
        _cancellationSignal?.Cancel();
        IsAuthenticating = false;
    }

    /// <summary>
    /// Stores the pincode in encrypted format locally on the device.
    /// In combination with biometrical authentication the pincode can be retrieved again to enter for i.e. the user certificate.
    /// </summary>
    /// <param name="pincode">Pincode to encrypt locally en store</param>
    /// <param name="installationFileName">The filename of the current installation.</param>
    public void StorePincode( String pincode, String installationFileName )
    {
        // Each installation stores two things under the same short key: the encrypted symmetric
        // key with its salts and IVs in shared preferences, and the encrypted PIN through the
        // utils store. The symmetric key is encrypted with the installation file name, so the same
        // name must be used to read it back.
        String          keyToStore      = GetFilenameForKeyStore( installationFileName );
        SymmetricKey    symmetricKey    = _biometricManagerUtils.GenerateSymmetricKeyForPincodeEncryption();
        BiometricEncryptionDto encryptionDto = _biometricManagerUtils.EncryptPincodeForFingerPrint( pincode, symmetricKey.Key );
        Byte[]          encryptedSymmetricKeyForMetaDataStore = _biometricManagerUtils.EncryptSymmetricKey( symmetricKey, installationFileName, encryptionDto.TransmissionKeyForSymmetricKey.Salt, encryptionDto.TransmissionKeyForSymmetricKey.Iv );
        StoreSymmetricKey( keyToStore, encryptedSymmetricKeyForMetaDataStore, encryptionDto.TransmissionKeyForSymmetricKey.Salt, encryptionDto.TransmissionKeyForSymmetricKey.Iv, encryptionDto.TransmissionKeyForUniqueId.Salt, encryptionDto.TransmissionKeyForUniqueId.Iv );
        _biometricManagerUtils.StoreEncryptedPincode( keyToStore, encryptionDto.EncryptedPincode );
    }

    /// <summary>
    /// Removes the pincode on device, same as i.e. a user logout
    /// </summary>
    /// <param name="installationFileName">The filename of the current installation.</param>
    public void RemovePincode( String installationFileName )
    {
        String          keyFileNameToRemove = GetFilenameForKeyStore( installationFileName );
        ISharedPreferences preferences      = _context.GetSharedPreferences( PREFERENCES_STORE_NAME, FileCreationMode.Private )!;
        // Presence of the preferences entry is the marker for a stored PIN. Without it, the
        // encrypted PIN store is left untouched.
        if( !preferences.Contains( keyFileNameToRemove ) )
        {
            return;
        }
        preferences.Edit().Remove( keyFileNameToRemove )!.Commit();
        _biometricManagerUtils.RemoveEncryptedPincodeFromStore( keyFileNameToRemove );
    }

    /// <summary>
    /// Removes all pincodes from the device.
    /// </summary>
    /// <param name="installationFileNames">List of installation filenames to remove.</param>
    public void RemovePincodes( List<String> installationFileNames )
    {
        installationFileNames.ForEach( RemovePincode );
    }

    /// <summary>
    /// Moves a pincode to a new installation filename.
    /// </summary>
    /// <param name="oldInstallationFileName">The old installation filename.</param>
    /// <param name="newInstallationFileName">The new installation filename.</param>
    public void MovePincode(String oldInstallationFileName, String newInstallationFileName)
    {
        // The PIN is stored under the new name before the old one is removed, so a failure part
        // way leaves the old PIN readable. Decrypting requires the old entry to exist. If it is
        // missing, this throws and nothing is written.
        String oldPincode = GetPinCodeFromStore( oldInstallationFileName );
        StorePincode(oldPincode, newInstallationFileName);
        if( GetFilenameForKeyStore( oldInstallationFileName ) != GetFilenameForKeyStore( newInstallationFileName ) )
        {
            RemovePincode(oldInstallationFileName);
        }
    }

    /// <summary>
    /// Check if the pincode exists on the system else returns false.
    /// </summary>
    /// <param name="installationFileName">The filename of the current installation.</param>
    /// <returns>True if the pincode exists else false </returns>
    public Boolean HasPincode( String installationFileName )
    {
        String keyToCheck = GetFilenameForKeyStore( installationFileName );
        Boolean returnValue = _context.GetSharedPreferences( PREFERENCES_STORE_NAME, FileCreationMode.Private )!.Contains( keyToCheck );
        return returnValue;
    }
 
    /// <summary>
    /// Any missing entry or a mismatched installation name shows up as an exception. Callers rely
    /// on that, as the authentication callback does.
    /// </summary>
    private String GetPinCodeFromStore( String installationFileName )
    {
        String keyToGet = GetFilenameForKeyStore( installationFileName );
        SymmetricKeyStoreModel symmetricKeyStoreModel   = GetSymmetricKeyFromStore( keyToGet );
        Byte[] symmetricKey = _biometricManagerUtils.DecryptSymmetricKey( symmetricKeyStoreModel.SymmetricKeyAsBytes(), installationFileName, symmetricKeyStoreModel.SymmetricKeySaltAsBytes(), symmetricKeyStoreModel.SymmetricKeyIvAsBytes() );
        Byte[] encryptedPincode = _biometricManagerUtils.GetEncryptedPincodeFromStore( keyToGet );
        return _biometricManagerUtils.DecryptPincodeForFingerPrint( new BiometricDecryptionDto( encryptedPincode, symmetricKeyStoreModel.UniqueIdSaltAsBytes(), symmetricKeyStoreModel.UniqueIdIvAsBytes(), symmetricKey, symmetricKeyStoreModel.SymmetricKeySaltAsBytes(),symmetricKeyStoreModel.SymmetricKeyIvAsBytes() ) );
    }

    private void StoreSymmetricKey( String keyToStore, Byte[] symmetricKey, Byte[] symmetricKeySalt, Byte[] symmetricKeyIv, Byte[] uniqueIdSalt, Byte[] uniqueIdIv )
    {
        using ISharedPreferences preferences   = _context.GetSharedPreferences( PREFERENCES_STORE_NAME, FileCreationMode.Private )!;
        SymmetricKeyStoreModel   modelToStore  = new( symmetricKey, symmetricKeySalt, symmetricKeyIv, uniqueIdSalt, uniqueIdIv );
        preferences.Edit()!.PutString( keyToStore, modelToStore.GetStringToStore() )!.Commit();
    }

    private SymmetricKeyStoreModel GetSymmetricKeyFromStore(String keyToGet )
    {
        // A missing entry yields an empty string, which is passed to the model unchanged.
        return new SymmetricKeyStoreModel( _context.GetSharedPreferences( PREFERENCES_STORE_NAME, FileCreationMode.Private )!.GetString( keyToGet, "" )! );
    }

    private void CheckCapabilities()
    {
        try
        {
            // Below API 23, everything reports unavailable without querying the BiometricManager.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                _hasSystemPermission = false;
                _isUserEnrolled      = false;
                HasBiometricSensor   = false;
                return;
            }
            Int32 authenticators = BiometricManager.Authenticators.BiometricStrong;
            // Only strong (class 3) biometrics count, the same as the prompt allows. When the
            // manager is null, this throws and the catch reports everything as unavailable.
            Int32 result = _biometricManager!.CanAuthenticate(authenticators);

            _hasSystemPermission = true;
            _isUserEnrolled      = (result == BiometricManager.BiometricSuccess);
            // NoneEnrolled still means a usable sensor exists, so the sensor flag is true while
            // enrolment is false.
            HasBiometricSensor   = result == BiometricManager.BiometricSuccess ||
                                   result == BiometricManager.BiometricErrorNoneEnrolled;
        }
        catch
        {
            _hasSystemPermission = false;
            _isUserEnrolled      = false;
            HasBiometricSensor   = false;
        }
    }

    /// <summary>
    /// Workaround for huge filenames in combination with preferences.
    /// </summary>
    /// <param name="installationFileName">The filename of the current installation.</param>
    /// <returns>Filename to store key in.</returns>
    private String GetFilenameForKeyStore( String installationFileName )
    {
        // The key is the first "inst_..._v" match, greedy up to the last "_v" in the name. For
        // example, "inst_abc_v2.dat" gives "inst_abc_v". A name without a match throws
        // ArgumentOutOfRangeException.
        return _nameRegex.Matches( installationFileName )[0].Value;
    }
}
