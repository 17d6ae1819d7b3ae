/*
 * Activates a seat from the command line: it checks the seat ID and target directory arguments,
 * builds identity strings, asks LicenseManager for credentials, and writes the returned license
 * text to license.al in that directory. Each failure prints to standard error and returns -1. The
 * same identity string, chosen by seat ID length, goes into both the truncated seat ID and the
 * credential request. After writing, the file is read back through LicenseManager, and only a
 * full, extracted license yields 0.
 */
using SpinFire.IO.Data.License;
using SpinFire.License;
using System;
using System.IO;
using System.Threading;

namespace SpinFire.Activation
{
  /// <summary>
  /// Command-line tool that activates a seat and saves its license file.
  /// </summary>
  public static class Program
  {
    /// <summary>
    /// Application entry point.
    /// </summary>
    /// <param name="args">Command-line arguments.</param>
    /// <returns>
    /// Zero if the operation succeeded, -1 otherwise.
    /// </returns>
    public static int Main( string [] args )
    {
      // Arguments past the second are ignored.
      if ( args.Length < 2 )
      {
        Console.Error.WriteLine(
            "Error: not enough arguments. Usage: " );
        Console.Error.WriteLine(
            "   'SpinFire.Activation.exe <seatId> <destination>'" );
        return -1;
      }

      string seatId = args[0];
      // Only a minimum length is checked, so any ID of 15 or more characters passes; exactly 23
      // characters selects a different identity below.
      if ( String.IsNullOrEmpty( seatId ) || ( seatId.Length < 15 ) )
      {
        Console.Error.WriteLine(
            "Error: seat ID must be at least 15 character long. Seat ID: " + seatId + " ." );
        return -1;
      }

      string licenseFileLocation = args[1];
      if ( String.IsNullOrEmpty( licenseFileLocation ) )
      {
        Console.Error.WriteLine(
            "Error: target location cannot be empty. Path: " + licenseFileLocation + " ." );
        return -1;
      }

      // A path naming an existing file fails here, since only directories are accepted.
      if ( !Directory.Exists( licenseFileLocation ) )
      {
        Console.Error.WriteLine(
            "Error: target location must be a directory. Path: " + licenseFileLocation + " ." );
        return -1;
      }

      // The file name is fixed, so an existing license.al in the directory is overwritten by
      // File.CreateText below.
      string licenseFullPath = Path.Combine( licenseFileLocation, "license.al" );

      string productString = new ProductIdentity( "ACTY" ).ToString();
      string invocationString = new InvocationIdentity().ToString();

      string keyString = "<SEAT_KEY_PLACEHOLDER>";

      // A seat ID of exactly 23 characters pairs with the invocation identity; any other accepted
      // length, for example 16 or 24, pairs with the product identity built from "ACTY".
      string truncatedSeatId = seatId.Length == 23
          ? new SeatIdentity.TruncatedId( seatId, keyString, invocationString ).ToString()
          : new SeatIdentity.TruncatedId( seatId, keyString, productString ).ToString();

      LicenseMessageData licenseMessage;
      string licenseFileContents;
      try
      {
        Console.Out.WriteLine( "Connecting to LM..." );
        // The same length test picks the identity string here, keeping it consistent with
        // truncatedSeatId; any exception thrown by the request or while reading the message is
        // reported by the catch below.
        var lmResult = LicenseManager.ReadCredentials( seatId,
                                                       seatId.Length == 23 ? invocationString : productString,
                                                       truncatedSeatId,
                                                       ( CancellationTokenSource ) null );
        // A pending proxy login ends the run as a failure rather than being retried.
        if ( lmResult.ProxyAccessPending )
        {
          Console.Error.WriteLine( "Error: proxy authentication required for activation." );
          return -1;
        }

        licenseMessage = lmResult.Message;
        licenseFileContents = licenseMessage.LicenseFile;
      }
      catch ( Exception x )
      {
        Console.Error.WriteLine( "Error: could not download license from LM: {0} .", x.Message );
        return -1;
      }

      // An empty license text or any result other than "OK" aborts before anything is written to
      // disk.
      if ( String.IsNullOrWhiteSpace( licenseFileContents ) || licenseMessage.Result != "OK" )
      {
        Console.Error.WriteLine( "Error: activation failed: {0} .", licenseMessage.UserMessage );
        return -1;
      }

      try
      {
        Console.Out.WriteLine( "Saving {0}...", licenseFullPath );
        using ( var writer = File.CreateText( licenseFullPath ) )
          writer.Write( licenseFileContents );
      }
      catch ( Exception x )
      {
        Console.Error.WriteLine( "Error: could not save license file {0}: {1}",
                                 licenseFullPath, x.Message );
        return -1;
      }

      // Verify that the license file gets read just fine.
      Console.Out.WriteLine( "Reading license file..." );
      int errorCode;
      // errorCode is filled but not reported; success needs both a Full status and
      // LicenseWasExtracted returning true.
      var licStatus = LicenseManager.ReadLicense( licenseFullPath, out errorCode );
      if ( licStatus == LicenseStatus.Full &&
           LicenseManager.LicenseWasExtracted() )
        return 0;

      Console.Error.WriteLine( "Error: license was not activated ({0}).", licStatus );
      return -1;
    }
  }
}
