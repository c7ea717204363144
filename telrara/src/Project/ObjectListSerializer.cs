/*
 * Defines the contract for writing a list of objects to a stream and reading objects back from
 * one, with progress reported through a callback.
 */
using telrara.Objects;
using System;
using System.Collections.Generic;

namespace telrara.Project
{
    /// <summary>
    /// Класс, отвечающий за сериализацию списка объектов.
    /// </summary>
    public abstract class ObjectListSerializer
    {
        public abstract void serialize(List<IObject> objects, System.IO.Stream stream, Action<int> progressCallback);
        public abstract void deserialize(System.IO.Stream stream, Action<int> progressCallback);
    }
}
