/*
 * Choice of data source for reads; ReadCacheOrNetwork is 0, the default value.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1
    }
}
