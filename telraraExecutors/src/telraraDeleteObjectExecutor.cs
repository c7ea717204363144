/*
 * Deletes model objects on DELETE_OBJECT, taking either a list passed as Objects or a single
 * Object, where a group object is replaced by its deletable members. It can ask the user to
 * confirm before calling _model.removeObjects, and can then move the model cursor to a nearby
 * object. lastParentObj links the collection step to the cursor step and is set only on the
 * single-object path.
 */
using telrara.Objects;
using telrara.Info;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace telrara.Executors
{
    public class telraraDeleteObjectExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)QueryCode.DELETE_OBJECT);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            // Stays null when the Objects list is given, so the cursor step then falls back to the
            // model's first object.
            IObject lastParentObj = null;

            List<IObject> objects = query.getParameter<List<IObject>>("Objects", null);
            if(objects == null)
            {
                IObject ob = query.getParameter<IObject>("Object", null);
                if (ob == null)
                    return;
                if (!ob.isCanBeDeleted())
                    return;

                objects = new List<IObject>();

                // The group itself is not deleted. Only its members that report isCanBeDeleted are
                // collected, and lastParentObj ends as the parent of the last such member.
                if (ob is CGroupObject)
                {
                    foreach (IObject o in (ob as CGroupObject).getObjects())
                    {
                        if (o.isCanBeDeleted())
                        {
                            objects.Add(o);
                            lastParentObj = o.getParent();
                        }
                    }
                }
                else
                {
                    objects.Add(ob);
                    lastParentObj = ob.getParent();
                }
            }
            // Reached with an empty list when a group had no deletable members or an empty Objects
            // list was passed.
            if (objects.Count == 0)
                return;

            bool isShowQueryDialog = query.getParameter<bool>("IsShowQueryDialog", false);
            if(isShowQueryDialog)
            {
                string title = Properties.Resources.DeletingObjectHeader;
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                strBuilder.Append(Properties.Resources.DeletingObjectQuery);
                // Appends the names after the query text, giving e.g. " A, B?" for objects named A
                // and B.
                for (int i = 0; i < objects.Count; i++)
                {
                    if (i == 0)
                        strBuilder.Append(" " + objects[i].getName());
                    else
                        strBuilder.Append(", " + objects[i].getName());
                }
                strBuilder.Append("?");

                if (MessageBox.Show(strBuilder.ToString(), title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
            }

            _model.removeObjects(objects);

            bool isChangeCursorAfterDeleting = query.getParameter<bool>("IsChangeCursorAfterDeleting", false);
            if (isChangeCursorAfterDeleting)
            {
                if (lastParentObj != null)
                {
                    // Looked up after the removal, so a child still left under the old parent gets
                    // the cursor; if none is left, the parent itself does.
                    IObject child = lastParentObj.getChild<IObject>();
                    if (child == null)
                    {
                        _model.Cursor.Object = lastParentObj;
                        return;
                    }

                    _model.Cursor.Object = child;
                    return;
                }

                List<IObject> allObjects = _model.getAllObjects();
                if (allObjects != null && allObjects.Count > 0)
                    lastParentObj = allObjects.First();

                // With an empty model lastParentObj is still null here, so the cursor is cleared.
                _model.Cursor.Object = lastParentObj;
            }
        }
    }
}
