/*
 * Callbacks receiving an Int32 result for storage and coarse-location permission requests.
 */
using System;

namespace AppodealAds.Unity.Common
{
    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(Int32 result);
        void accessCoarseLocationResponse(Int32 result);
    }
}
