/*
 * Caches file-based ImageSources by path, so repeated FromFile calls for one path return the same
 * instance until ClearFromFile or Clear empties the cache. FromUri creates a new source on each
 * call.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BelmeTix
{
  public class RxImageSource
  {
    static Dictionary<string, ImageSource> __FromFile = new Dictionary<string, ImageSource>();
    static Dictionary<Uri, ImageSource> __FromUri = new Dictionary<Uri, ImageSource>();

    RxImageSource()
    {

    }

    static public ImageSource FromFile(string file)
    {
      // A missing key or a stored null both cause the source to be built again and stored under
      // that path.
      if (!__FromFile.ContainsKey(file) || __FromFile[file] == null)
      {
        __FromFile[file] = ImageSource.FromFile(file);
      }

      if (!__FromFile.ContainsKey(file))
      {
        return null;
      }
      return __FromFile[file];
    }

    static public ImageSource FromUri(Uri uri)
    {
      return ImageSource.FromUri(uri);
    }


    static public void Clear()
    {
      ClearFromFile();
      ClearFromResource();
      ClearFromUri();
      ClearFromStream();
    }

    static public void ClearFromFile()
    {
      __FromFile.Clear();
    }

    static public void ClearFromResource()
    {
    }

    static public void ClearFromStream()
    {
    }

    static public void ClearFromUri()
    {
      __FromUri.Clear();
    }
  }
}
