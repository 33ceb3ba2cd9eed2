/*
 * Holds a signature's algorithm name, key id, value and hash as plain get/set properties with no
 * checks; the parameterless constructor and Serializable mark suit it to being created empty and
 * filled in later.
 */
using System;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Esd.Core.Portable.Definitions
{
  [Serializable]
  public class SignatureData
  {
    #region Members

    private string mAlgorithm;
    private int mKeyId;
    private string mValue;
    private string mHash;
    #endregion

    #region Construction

    /// <summary>
    /// Leaves every field at its default: null strings and a KeyId of 0.
    /// </summary>
    public SignatureData()
    {
    }

    #endregion

    #region Properties

    public string Algorithm
    {
      get
      {
        return mAlgorithm;
      }
      set
      {
        mAlgorithm = value;
      }
    }

    public int KeyId
    {
      get
      {
        return mKeyId;
      }
      set
      {
        mKeyId = value;
      }
    }

    public string Value
    {
      get
      {
        return mValue;
      }
      set
      {
        mValue = value;
      }
    }

    public string Hash
    {
      get
      {
        return mHash;
      }
      set
      {
        mHash = value;
      }
    }

    #endregion
  }
}
