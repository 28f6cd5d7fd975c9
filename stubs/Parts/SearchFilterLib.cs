// Stand-in for the client's search filter library: the fixed state of a list's search and a state filter.
using Mam;
using Mam.Entity;

namespace MamClient2.SearchFilterLib
{
    public class FixedMatStateAlter
    {
        public FixedMatStateAlter(MaterialState state, bool fixedState)
        {
            State = state;
            FixedState = fixedState;
        }

        public MaterialState State { get; private set; }
        public bool FixedState { get; private set; }
    }

    public class MaterialStateFilter
    {
        private readonly MaterialState _state;
        private readonly bool _include;

        public MaterialStateFilter(MaterialState state, bool include)
        {
            _state = state;
            _include = include;
        }

        public bool Accept(Material m)
        {
            return _include ? m.State == _state : m.State != _state;
        }
    }
}
