using telrara.Instruments;
using FireDistance.BaseClasses;
using telrara.Objects;

namespace FireDistance.Instruments
{
	/// <summary>Инструмент создания соседнего здания.</summary>
	public class AddNeighbourInstrument : CCreateObjectInstrument
	{
		/// <summary>Инициализировать объект.</summary>
		public override void initialize()
		{
			// Each component name binds this instrument to a toolbar button or menu item; both
			// must match the names in the window markup.
			base.initialize();
			addClassName("Neighbour");
			addComponentName("btnAddNeighbour");
			addComponentName("mnuAddNeighbour");
			setToolTip("AddNeighbour");
            setCheckCursor(true);
        }

		/// <summary>Привести объект к родительскому объекту.</summary>
		/// <param name="obj">Объект для приведения.</param>
		protected override IObject castToParent(IObject obj)
		{
			// A neighbour hangs under a building, so when the cursor is on a neighbour we climb
			// one level to its owning building; a null object yields null.
			var res=obj?.getObject<IBuilding>();
			if (res is INeighbour)
			{
				res = res.getParent()?.getObject<IBuilding>();
			}
			return res;
		}

		/// <summary>Можно создать объект в данном состоянии.</summary>
		public override bool isCreatable()
		{
			// Always creatable, so enabling depends only on the base class and cursor checks.
			return true;
		}
	}
}
