using System;
using System.IO;
using System.Net.Http;
using System.Xml;
using System.Xml.Serialization;
using SpinFire.IO.Data.License;

internal class LicenseResponse
{
    public LicenseMessageData LicenseMessage { get; set; }

    public bool ProxyRequired { get; set; }

    public LicenseResponse()
    {
        LicenseMessage = new LicenseMessageData();
        ProxyRequired = false;
    }

    /// <summary>
    /// Never throws. Every failure is reported through LicenseMessage.Success and UserMessage.
    /// </summary>
    public LicenseResponse(HttpResponseMessage response) : this()
    {
        if (response == null)
            return;

        try
        {
            if (response.IsSuccessStatusCode)
            {
                // Blocks on the async read with .Result, so the calling thread waits for the body.
                using (Stream stream = response.Content.ReadAsStreamAsync().Result)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(LicenseMessageData));
                    // DTDs and external entities are disabled while parsing the server reply.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader reader = XmlReader.Create(stream, settings))
                    {
                        LicenseMessage = (LicenseMessageData)serializer.Deserialize(reader);
                    }
                }
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.ProxyAuthenticationRequired)
            {
                LicenseMessage.Success = false;
                ProxyRequired = true;
            }
            else
            {
                LicenseMessage.Success = false;
                LicenseMessage.UserMessage = response.ReasonPhrase;
            }
        }
        catch (Exception ex)
        {
            LicenseMessage.Success = false;
            LicenseMessage.UserMessage = ex.Message;
        }
    }
}
