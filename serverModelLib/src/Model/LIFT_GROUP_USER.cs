/*
 * Exposes one row linking a lift group to a user as an entity holding two uint keys, lift_group_id
 * and user_id. LIFT_GROUP names this type in the ManyToMany attribute on its users collection.
 * Both setters ignore assignments while IsReadOnly is true.
 */
using System;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	public class LIFT_GROUP_USER : EntityBase<GenDbLIFT_GROUP_USER, LIFT_GROUP_USER>
    {
        public static Type RowType = typeof(GenDbLIFT_GROUP_USER);

        internal LIFT_GROUP_USER(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        internal LIFT_GROUP_USER(ServerModel model, ModelMapper mapper, GenDbLIFT_GROUP_USER row)
            : base(model, mapper, row)
        {
            bindEvents();
        }

        /// <summary>
        /// Empty, so no default keys are assigned and both ids are set only by callers.
        /// </summary>
        private void setDefaultValues()
        {
                        }

                    public uint lift_group_id
                    {
                        get { return _row.lift_group_id; }
                        set
                        {
                            if (IsReadOnly) return;

                            // The id is stored as a raw key; no LIFT_GROUP entity is loaded or
                            // checked here.
                            UpdateColumn("lift_group_id", value);
                            OnPropertyChanged("lift_group_id");
                        }
                    }
        
                    public uint user_id
                    {
                        get { return _row.user_id; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("user_id", value);
                            OnPropertyChanged("user_id");
                        }
                    }
        
    }
}
