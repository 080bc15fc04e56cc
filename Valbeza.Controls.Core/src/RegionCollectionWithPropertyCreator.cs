using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Valbeza.Controls.Core
{
    /// <summary>Creates the observable region collections that the application's services hand out.</summary>
    public interface IRegionCollectionWithPropertyCreator
    {
        IList<T> Create<T>();
    }

    public class RegionCollectionWithPropertyCreator : IRegionCollectionWithPropertyCreator
    {
        public IList<T> Create<T>()
        {
            return new ObservableCollection<T>();
        }
    }
}
