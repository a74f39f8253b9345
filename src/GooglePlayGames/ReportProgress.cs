/*
 * Internal signature that reports progress for an id, then signals a boolean outcome through a
 * callback.
 */
using System;
using UnityEngine;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
