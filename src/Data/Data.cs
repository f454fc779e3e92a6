/*
 * Loads a node list and a key list from Nodes.xml and Keys.xml in a given directory when the
 * object is built, keeps both in memory, and writes them back to a directory when Update is
 * called. Each list has its own ReaderWriterLock: the add, remove, lookup and save methods take
 * the reader lock to look and the writer lock to change. Nodes are loaded whenever their file
 * exists, but keys only when readData is true. Load and save report problems through negative
 * integer codes instead of exceptions. NodeList and KeyList hand out the live lists, so any direct
 * use of them happens outside these locks.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Threading;

namespace WinnyProtocolAnalyzer.Data
{
    /// <summary>
    /// Resolve Nodes.xml and Keys.xml
    /// </summary>
    internal class Data
    {
        /// <summary>
        /// Node List
        /// </summary>
        public List<Node> NodeList { get; private set; }

        /// <summary>
        /// Key List
        /// </summary>
        public List<Key> KeyList { get; private set; }

        /// <summary>
        /// Guards NodeList for the add, remove, save and consistency methods below; KeyListLock
        /// plays the same part for KeyList.
        /// </summary>
        private ReaderWriterLock NodeListLock = new ReaderWriterLock();
        private ReaderWriterLock KeyListLock = new ReaderWriterLock();

        /// <summary>
        /// Constructor
        /// </summary>
        public Data(bool readData, String dataPath)
        {
            // The error code from loading is dropped here. Both lists are still non-null
            // afterwards, because every failure path assigns an empty list to any list not yet
            // set.
            this.DataDeserialize(readData, dataPath);
        }

        /// <summary>
        /// Deserialize File
        /// </summary>
        private int DataDeserialize(bool readData, String dataPath)
        {
            // Result: 0 when both files load or are absent, -1 per list whose file could not be
            // deserialized (so -2 if both), or -3 from the outer handler.
            int iError = 0;

            try
            {
                // The files are found by appending a backslash and the file name to dataPath. A
                // missing Nodes.xml is not an error: the list starts empty and the result stays 0.
                if (File.Exists(dataPath + @"\Nodes.xml") == false)
                {
                    // Setup listNodes
                    {
                        this.NodeList = new List<Node>();
                    }
                }
                else
                {
                    // Setup listNodes
                    using(FileStream fileStream = new FileStream(dataPath + @"\Nodes.xml", FileMode.Open, FileAccess.Read))
                    {
                        // The lock is taken only after the file has been opened. If the FileStream
                        // constructor throws, control skips this block and goes to the outer
                        // catch, which returns -3.
                        try
                        {
                            // Infinite timeout: this waits until the writer lock is granted.
                            this.NodeListLock.AcquireWriterLock(Timeout.Infinite);
                            try
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(List<Node>));
                                // XmlSerializer reports malformed XML as InvalidOperationException.
                                this.NodeList = (List<Node>)serializer.Deserialize(fileStream);
                            }
                            catch (InvalidOperationException)
                            {
                                this.NodeList = new List<Node>();
                                // Malformed XML leaves an empty node list and lowers the result by
                                // one. Loading then goes on to the key file.
                                iError--;
                            }
                        }
                        finally
                        {
                            this.NodeListLock.ReleaseWriterLock();
                        }
                    }
                }

                // With readData false, Keys.xml is ignored even when it exists, and KeyList starts
                // empty. Nodes are loaded either way.
                if ((File.Exists(dataPath + @"\Keys.xml") == false) ||
                    (readData == false))
                {
                    // Setup listKeys
                    {
                        this.KeyList = new List<Key>();
                    }
                }
                else
                {
                    // Setup listKeys
                    using(FileStream fileStream = new FileStream(dataPath + @"\Keys.xml", FileMode.Open, FileAccess.Read))
                    {
                        try
                        {
                            this.KeyListLock.AcquireWriterLock(Timeout.Infinite);
                            try
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(List<Key>));
                                this.KeyList = (List<Key>)serializer.Deserialize(fileStream);
                            }
                            catch(InvalidOperationException)
                            {
                                this.KeyList = new List<Key>();
                                iError--;
                            }
                        }
                        finally
                        {
                            this.KeyListLock.ReleaseWriterLock();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // This handler receives any failure other than malformed XML, such as a file that
                // cannot be opened. It replaces only lists that are still null, so a node list
                // that loaded before a key-file failure is kept.
                if (this.NodeList == null)
                {
                    this.NodeList = new List<Node>();
                }
                if (this.KeyList == null)
                {
                    this.KeyList = new List<Key>();
                }

                return -3;
            }

            return iError;
        }

        /// <summary>
        /// Serialize File
        /// </summary>
        private int DataSerialize(String dataPath)
        {
            // Result: 0 when each list is written or empty, -1 per list that could not be
            // serialized (its file is left as it was), or -3 when a file could not be written.
            int iError = 0;

            try
            {
                // An empty list is never written. Removing every node therefore leaves the old
                // Nodes.xml on disk, and the next load brings those nodes back.
                if (this.NodeList.Count > 0)
                {
                    // Serialize listNodes
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        try
                        {
                            // The file is written only once the whole list is serialized. A reader
                            // lock is enough because the list is only read while it is written out.
                            this.NodeListLock.AcquireReaderLock(Timeout.Infinite);
                            try
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(List<Node>));
                                serializer.Serialize(memoryStream, this.NodeList);
                                // If this write fails with an I/O error, that exception is not an
                                // InvalidOperationException. The finally block releases the lock,
                                // the outer catch returns -3, and the key list is not saved at
                                // all.
                                File.WriteAllBytes(dataPath + @"\Nodes.xml", memoryStream.ToArray());
                            }
                            catch(InvalidOperationException)
                            {
                                iError--;
                            }
                        }
                        finally
                        {
                            this.NodeListLock.ReleaseReaderLock();
                        }
                    }
                }

                // This part runs only when the node part did not throw anything other than
                // InvalidOperationException.
                if (this.KeyList.Count > 0)
                {
                    // Serialize listKeys
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        try
                        {
                            this.KeyListLock.AcquireReaderLock(Timeout.Infinite);
                            try
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(List<Key>));
                                serializer.Serialize(memoryStream, this.KeyList);
                                File.WriteAllBytes(dataPath + @"\Keys.xml", memoryStream.ToArray());
                            }
                            catch(InvalidOperationException)
                            {
                                iError--;
                            }
                        }
                        finally
                        {
                            this.KeyListLock.ReleaseReaderLock();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return -3;
            }

            return iError;
        }

        /// <summary>
        /// Update Data
        /// </summary>
        /// <param name="dataPath"></param>
        /// <returns>0: success, otherwise as DataSerialize</returns>
        public int Update(String dataPath)
        {
            // The directory is passed on each call, so it can differ from the one given to the
            // constructor.
            return this.DataSerialize(dataPath);
        }

        /// <summary>
        /// Remove the Node with the same EndPoint and zero line speed. Always returns true.
        /// </summary>
        private bool NodeListConsistency(Node Node)
        {
            // Scans under the reader lock for the first node with the same Domain and Port whose
            // LineSpeed is 0. It releases the reader lock before taking the writer lock to remove
            // that node, because this thread cannot take the writer lock while it still holds a
            // reader lock. In the gap between the two locks another thread can change the list. If
            // x is already gone by then, Remove simply finds nothing.
            Node x = null;

            try
            {
                this.NodeListLock.AcquireReaderLock(Timeout.Infinite);

                foreach (Node n in this.NodeList)
                {
                    // 有効であるノードは重複しない
                    if ((Node.EndPoint.Domain == n.EndPoint.Domain) &&
                        (Node.EndPoint.Port == n.EndPoint.Port) &&
                        (n.LineSpeed == 0))
                    {
                        x = n;
                        break;
                    }
                }
            }
            finally
            {
                this.NodeListLock.ReleaseReaderLock();
            }

            // Remove already Node
            if (x != null)
            {
                try
                {
                    this.NodeListLock.AcquireWriterLock(Timeout.Infinite);
                    this.NodeList.Remove(x);
                }
                finally
                {
                    this.NodeListLock.ReleaseWriterLock();
                }
            }

            // Every path returns true, so AddNode always appends the node and returns 0.
            return true;
        }

        /// <summary>
        /// Add Node to List.
        /// </summary>
        /// <returns>0: success, -1: failed(list has the same entity)</returns>
        public int AddNode(Node Node)
        {
            if (this.NodeListConsistency(Node) == true)
            {
                try
                {
                    this.NodeListLock.AcquireWriterLock(Timeout.Infinite);
                    this.NodeList.Add(Node);
                }
                finally
                {
                    this.NodeListLock.ReleaseWriterLock();
                }

                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Remove Node from List.
        /// </summary>
        public void RemoveNode(Node Node)
        {
            try
            {
                this.NodeListLock.AcquireWriterLock(Timeout.Infinite);
                // List.Remove drops only the first element that Node's equality matches, which is
                // reference equality unless Node overrides Equals. A node not in the list is
                // ignored.
                this.NodeList.Remove(Node);
            }
            finally
            {
                this.NodeListLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Is Key already included with the same Hash? if not, return true.
        /// </summary>
        private bool KeyListConsistency(Key Key)
        {
            // Returns true when no stored key has an equal Hash. The return inside try still runs
            // the finally block, so the reader lock is always released.
            try
            {
                this.KeyListLock.AcquireReaderLock(Timeout.Infinite);

                if (this.KeyList.Exists(
                delegate(Key key)
                {
                    if (Key.Hash == key.Hash)
                    {
                        return true;
                    }

                    return false;
                }) == false)
                {
                    return true;
                }
            }
            finally
            {
                this.KeyListLock.ReleaseReaderLock();
            }

            return false;
        }

        /// <summary>
        /// Add Key to List.
        /// </summary>
        /// <returns>0: success, -1: failed(list has the same entity)</returns>
        public int AddKey(Key Key)
        {
            // The duplicate check and the append each take the lock separately. They are not one
            // locked step.
            if (this.KeyListConsistency(Key) == true)
            {
                try
                {
                    this.KeyListLock.AcquireWriterLock(Timeout.Infinite);
                    this.KeyList.Add(Key);
                }
                finally
                {
                    this.KeyListLock.ReleaseWriterLock();
                }

                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Add Key to List.
        /// </summary>
        /// <returns>0: success</returns>
        public int AddKey(List<Key> Keys)
        {
            // Each incoming key is checked only against KeyList, not against the other keys in the
            // same batch. A batch holding two keys with one new hash adds both of them. The result
            // is 0 even when nothing is added.
            List<Key> listMergeKey = new List<Key>();

            foreach (Key key in Keys)
            {
                if (this.KeyListConsistency(key) == true)
                {
                    listMergeKey.Add(key);
                }
            }

            try
            {
                this.KeyListLock.AcquireWriterLock(Timeout.Infinite);
                this.KeyList.AddRange(listMergeKey);
            }
            finally
            {
                this.KeyListLock.ReleaseWriterLock();
            }

            return 0;
        }

        /// <summary>
        /// Remove Key from List.
        /// </summary>
        public void RemoveKey(Key Key)
        {
            try
            {
                this.KeyListLock.AcquireWriterLock(Timeout.Infinite);
                this.KeyList.Remove(Key);
            }
            finally
            {
                this.KeyListLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Get Key List.
        /// </summary>
        /// <returns>Return Key list up to iCount</returns>
        public List<Key> GetKey(int iCount)
        {
            // Walks from the end of the list, so the newest keys come first. Example: with 5 keys
            // and iCount 3, it returns indexes 4, 3 and 2. An iCount of 0 or less gives an empty
            // list, and an iCount larger than the list gives the whole list reversed.
            List<Key> listCaching = new List<Key>();

            try
            {
                this.KeyListLock.AcquireReaderLock(Timeout.Infinite);
                for (int i = 1; (this.KeyList.Count >= i && i <= iCount); i++)
                {
                    listCaching.Add(this.KeyList[this.KeyList.Count - i]);
                }
            }
            finally
            {
                this.KeyListLock.ReleaseReaderLock();
            }

            return listCaching;
        }

        /// <summary>
        /// Get Key List.
        /// </summary>
        /// <returns>Return keys fit search words</returns>
        public List<Key> GetKey(String sKeywords, String sTrip)
        {
            List<Key> listCaching = null;

            // A query that starts with % returns an empty list without looking at the keys. A null
            // sKeywords throws here.
            if (sKeywords.StartsWith("%"))
            {
                listCaching = new List<Key>();
            }
            else
            {
                String[] tokens;
                // A query wrapped in double quotes becomes one token with every quote removed, so
                // it matches as a single phrase that may contain spaces.
                if (sKeywords.StartsWith("\"") && sKeywords.EndsWith("\""))
                {
                    tokens = new String[] { sKeywords.Replace("\"", "") };
                }
                else
                {
                    // Splits on both the ASCII space and the full-width ideographic space. A query
                    // of only spaces gives no tokens, and then every key matches.
                    tokens = sKeywords.Split(new char[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries);
                }

                try
                {
                    this.KeyListLock.AcquireReaderLock(Timeout.Infinite);
                    listCaching = this.KeyList.FindAll(
                    delegate(Key key)
                    {
                        for (int i = 0; i < tokens.Length; i++)
                        {
                            // A token starting with - excludes keys whose Name contains the rest
                            // of the token. A lone - is ignored. Every other token must appear in
                            // Name, and Contains is case-sensitive. Example: "abc -tmp" matches
                            // "abc.zip" but not "abc_tmp.zip".
                            if (tokens[i].StartsWith("-"))
                            {
                                if ((tokens[i].Length > 1) &&
                                    (key.Name.Contains(tokens[i].Substring(1)) == true))
                                {
                                    return false;
                                }
                            }
                            else if (key.Name.Contains(tokens[i]) == false)
                            {
                                return false;
                            }
                        }

                        return true;
                    });
                }
                finally
                {
                    this.KeyListLock.ReleaseReaderLock();
                }

                // The trip filter needs an exact match with Key.Trip. It runs on the copy returned
                // by FindAll, so it needs no lock.
                if (String.IsNullOrEmpty(sTrip) == false)
                {
                    listCaching = listCaching.FindAll(
                    delegate(Key key)
                    {
                        if (sTrip == key.Trip)
                        {
                            return true;
                        }

                        return false;
                    });
                }
            }

            return listCaching;
        }
    }
}
