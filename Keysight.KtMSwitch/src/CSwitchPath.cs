/*
 * Keeps an ordered list of CSwitchChannel references that make up a path, with positional access,
 * appending, insertion and removal. Lookups by channel go through IndexOfChannel, which the
 * contains and insert-relative helpers reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Keysight.KtMSwitch
{
    public class CSwitchPath
    {
        List<CSwitchChannel> m_rgChannels;

        public CSwitchPath()
        {
            m_rgChannels = new List<CSwitchChannel>();
        }

        /// <summary>
        /// The index must lie within 0..GetNumChannels()-1, otherwise ElementAt throws
        /// ArgumentOutOfRangeException; GetFirstChannel and GetLastChannel raise the same exception
        /// on an empty path.
        /// </summary>
        public CSwitchChannel GetChannel(int nIndex)
        {
            return m_rgChannels.ElementAt(nIndex);
        }

        public bool IsEmpty()
        {
            return GetNumChannels() == 0;
        }

        public int GetNumChannels()
        {
            return m_rgChannels.Count();
        }

        public CSwitchChannel GetFirstChannel()
        {
            return GetChannel(0);
        }

        public CSwitchChannel GetLastChannel()
        {
            return GetChannel(GetNumChannels() - 1);
        }

        /// <summary>
        /// A null channel is skipped without error, so AppendPath and Copy also drop nulls.
        /// </summary>
        public void AppendChannel(CSwitchChannel pChannel)
        {
            if (pChannel == null)
            {
                return;
            }

            m_rgChannels.Add(pChannel);
        }

        public void AppendPath(CSwitchPath pPath)
        {
            for (int i = 0; i < pPath.GetNumChannels(); i++)
            {
                AppendChannel(pPath.GetChannel(i));
            }
        }

        /// <summary>
        /// Inserts right after the first occurrence of the anchor; e.g. [A,B] with InsertAfter(A,X)
        /// finds index 0 and inserts at 1, giving [A,X,B]. An absent anchor leaves the path
        /// unchanged.
        /// </summary>
        public void InsertAfter(CSwitchChannel pPreviousChannel, CSwitchChannel pChannel)
        {
            int index = IndexOfChannel(pPreviousChannel);

            if (index >= 0)
            {
                InsertAt(index + 1, pChannel);
            }
        }

        public void InsertBefore(CSwitchChannel pNextChannel, CSwitchChannel pChannel)
        {
            int index = IndexOfChannel(pNextChannel);

            if (index >= 0)
            {
                InsertAt(index, pChannel);
            }
        }

        public void InsertAt(int nChannel, CSwitchChannel pChannel)
        {
            m_rgChannels.Insert(nChannel, pChannel);
        }

        public void RemoveAt(int nChannel)
        {
            m_rgChannels.RemoveAt(nChannel);
        }

        public bool ContainsChannel(CSwitchChannel pChannel)
        {
            return IndexOfChannel(pChannel) >= 0;
        }

        /// <summary>
        /// Compares by reference and returns the first matching position, or -1.
        /// </summary>
        public int IndexOfChannel(CSwitchChannel pChannel)
        {
            for (int i = 0; i < GetNumChannels(); i++)
            {
                if (GetChannel(i) == pChannel)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Replaces this path's contents with the other path's channels; the channel objects are
        /// shared between both paths, not duplicated.
        /// </summary>
        public void Copy(CSwitchPath pPath)
        {
            RemoveAll();
            for (int i = 0; i < pPath.GetNumChannels(); i++)
            {
                AppendChannel(pPath.GetChannel(i));
            }
        }

        public void RemoveAll()
        {
            m_rgChannels.Clear();
        }
    }
}
