/*
 * Builds a tree of attribute objects keyed by name and writes it to a stream, or reads it back,
 * for caching. SaveToCache writes the node's attributes with BinaryFormatter, then the child
 * count, then for each child its key, a flag telling whether it is an ObjectAttributesList, and
 * the child itself, recursively. LoadFromStream reads the same layout in the same order and uses
 * the flag to choose which class to create, so a list child is read by its own override.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Quaretix.InShop.Misc.Cache;

namespace Quaretix.InShop.MicroCore
{
    public class ObjectAttributes
    {
        private BaseAttributes _thisAttrs;
        public Dictionary<string, ObjectAttributes> children;

        public ObjectAttributes()
        {
            children = new Dictionary<string, ObjectAttributes>();
        }

        public ObjectAttributes(BaseAttributes thisAttrs)
            : this()
        {
            _thisAttrs = thisAttrs;
        }

        public BaseAttributes Attributes
        {
            get { return this._thisAttrs; }
        }
        public void Add(string key, ObjectAttributes child)
        {
            // Dictionary.Add throws ArgumentException if the key is already present.
            this.children.Add(key, child);
        }

        public virtual void SaveToCache(Stream stream)
        {
            // The writer and the formatter share one stream, so serialized objects and binary
            // fields are interleaved in a single sequence that must be read in the same order.
            BinaryWriter writer = new BinaryWriter(stream);
            BinaryFormatter ToBinaryWriter = new BinaryFormatter();
            ToBinaryWriter.Serialize(stream, _thisAttrs);

            writer.Write(children.Count);
            foreach (string key in children.Keys)
            {
                writer.Write(key);
                //write if this child is a list
                ObjectAttributes child = children[key];
                if (child is ObjectAttributesList)
                    writer.Write(true);
                else
                    writer.Write(false);
                //write child
                child.SaveToCache(stream);
            }
        }

        public void LoadFromCache(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // One reader is created here and passed down, so every nested child reads through the
            // same reader and stream.
            LoadFromStream(reader, stream);
        }


        public virtual void LoadFromStream(BinaryReader reader, System.IO.Stream stream)
        {
            BinaryFormatter FromBinaryReader = new BinaryFormatter();
            // With "as", a deserialized object that is not a BaseAttributes leaves the field null
            // instead of throwing.
            _thisAttrs = FromBinaryReader.Deserialize(stream) as BaseAttributes;

            int childrenCount = reader.ReadInt32();
            for (int i = 0; i < childrenCount; i++)
            {
                string childKey = reader.ReadString();
                // This is the flag SaveToCache writes; a true value creates an
                // ObjectAttributesList, whose LoadFromStream expects a count, ReadAll and then the
                // items.
                bool valueIsList = reader.ReadBoolean();
                //if child is list create list
                ObjectAttributes child;
                if (valueIsList)
                    child = new ObjectAttributesList();
                else
                    child = new ObjectAttributes();
                // call LoadFromCache
                child.LoadFromStream(reader, stream);
                //add to children
                children.Add(childKey, child);
            }
        }
    }
}
