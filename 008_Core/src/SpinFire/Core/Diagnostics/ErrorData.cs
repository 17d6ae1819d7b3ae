/*
 * Holds an error as a short message plus fuller details, both written as XML attributes. It can be
 * built from an exception or from plain strings, and equality, hashing and IsEmpty look only at
 * these two strings.
 */
using System;
using System.Xml.Serialization;

namespace SpinFire.Core.Diagnostics
{
    [XmlRoot("ErrorData")]
    public struct ErrorData : IEquatable<ErrorData>
    {
        #region - Message and details -

        [XmlAttribute("Message")]
        public string Message;

        [XmlAttribute("Details")]
        public string Details;

        /// <summary>
        /// Empty means both fields are null, as in default. new ErrorData("") holds two empty
        /// strings instead, so IsEmpty is false.
        /// </summary>
        public bool IsEmpty { get { return this.Equals(default(ErrorData)); } }

        #endregion

        #region - Implicit conversion operators -

        /// <summary>
        /// A null exception goes on to the constructor, which throws NullReferenceException.
        /// </summary>
        public static implicit operator ErrorData(Exception exception)
        {
            return new ErrorData(exception);
        }

        #endregion

        #region - Equality comparing methods -

        public static bool operator ==(ErrorData first, ErrorData second)
        {
            return (first.Equals(second));
        }

        public static bool operator !=(ErrorData first, ErrorData second)
        {
            return (!first.Equals(second));
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal values give equal hashes.
            return HashCombiner.Combine(HashCombiner.Combine(31, Message), Details);
        }

        public bool Equals(ErrorData errorData)
        {
            // String == compares ordinally and case-sensitively, and two nulls count as equal.
            return this.Message == errorData.Message
                && this.Details == errorData.Details;
        }

        public override bool Equals(object obj)
        {
            // Only a boxed ErrorData can match; null or any other type gives false.
            if (obj is ErrorData) { return Equals((ErrorData)obj); }

            return false;
        }

        #endregion

        #region - Constructors -

        public ErrorData(Exception exception)
        {
            this.Message = exception.Message;
            this.Details = exception.ToString();
        }

        public ErrorData(string message, string details = "")
        {
            this.Message = message;
            this.Details = details;
        }

        #endregion
    }
}
