/*
 * Round-trips a session request through JsonSerializationProvider with KnowTypesBinder. It checks
 * that type names outside the bound contract types are refused with a plain Exception, and that
 * MscorlibSerializationBinder resolves a collection type written under "mscorlib" to the running
 * runtime's type. The Serialize helper writes through the provider into a memory stream and
 * returns the bytes, and each test reads them back through Deserialize from a fresh stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using QuaroNo.Mobile.Update;
using QuaroNo.Request;
using QuaroNo.Serialization.Json;
using QuaroNo.Update;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;
using Xunit;

// One class: JsonSerializationProvider sets the process-wide JsonConvert.DefaultSettings.
public class SerializationJsonTests
{
    private static byte[] Serialize(JsonSerializationProvider provider, object value)
    {
        using var stream = new MemoryStream();
        provider.Serialize(stream, value);
        // ToArray copies every byte written, whatever the stream's Position is after Serialize.
        return stream.ToArray();
    }

    // White-list mode: every object carries its type name and binds only to request, response or
    // model types (CoreLib collections as "mscorlib").
    [Fact]
    public void KnownTypesBinder_RequestRoundTripsWithItsTypes()
    {
        var provider = new JsonSerializationProvider(true, new KnowTypesBinder());
        var request = new StartSessionRequest
        {
            AppInfo = new AppInfo { AppName = "bank", VersionNumber = new VersionNumber(1, 2, 3, 4) },
            DeviceInfo = new DeviceInfo { DeviceName = "phone", UniqueId = "secret-id" },
            CertificateHashes = new List<string> { "hash" }
        };

        var json = Serialize(provider, request);
        // Deserialize is asked for the base RequestBase, so getting a StartSessionRequest back
        // proves the concrete type is taken from the type name written in the JSON.
        var back = provider.Deserialize(new MemoryStream(json), typeof(RequestBase));

        Assert.Contains("mscorlib", Encoding.UTF8.GetString(json));
        var read = Assert.IsType<StartSessionRequest>(back);
        Assert.Equal("1.2.3.4", read.AppInfo.VersionNumber.ToString());
        Assert.Equal(new List<string> { "hash" }, read.CertificateHashes);
        // UniqueId was set but is expected back as null: that value does not survive the round
        // trip, while DeviceInfo and its other values do.
        Assert.Null(read.DeviceInfo.UniqueId);
    }

    [Theory]
    [InlineData("ZalriFen.Frontend.Shared.ExcludeTrimming, ZalriFen.Frontend.Shared")]
    [InlineData("System.Diagnostics.Process, System.Diagnostics.Process")]
    [InlineData("Some.Type, Unknown.Assembly")]
    public void KnownTypesBinder_RefusesTypeOutsideTheContracts(string typeName)
    {
        var provider = new JsonSerializationProvider(true, new KnowTypesBinder());
        var json = Encoding.UTF8.GetBytes("{\"$type\":\"" + typeName + "\"}");

        // Assert.Throws matches the exact type, so each refusal must surface as a plain Exception
        // and not a subclass; the message names the type that was asked for, here System.Object.
        var error = Assert.Throws<Exception>(() => provider.Deserialize(new MemoryStream(json), typeof(object)));
        Assert.StartsWith("Could not deserialize inputStream to object type System.Object", error.Message);
    }

    [Fact]
    public void MscorlibBinder_MapsCollectionsToCoreLib()
    {
        // The generic argument is nested in double brackets and carries its own "mscorlib"
        // assembly name, and it must resolve as well.
        var type = new MscorlibSerializationBinder()
            .BindToType("mscorlib", "System.Collections.Generic.List`1[[System.String, mscorlib]]");

        Assert.Equal(typeof(List<string>), type);
    }
}
