/*
 * Tests the navigator's back-and-forward history by reaching its type and members through
 * reflection. call reads a property when given no arguments and otherwise invokes a method matched
 * by name and argument count. itemId reads an entry's TreeItemId field, and the single test traces
 * one sequence of adds, undos and redos.
 */
using System;
using System.Reflection;
using Quaretix.InShop.Designer.Modules.ContentPanel;
using Xunit;

namespace Tests.Designer
{
    public class NavigatorHistoryTests
    {
        /// <summary>
        /// The type is looked up by full name in the assembly that holds ContentPanelControl; if
        /// that name changes, the lookup gives null and the test fails.
        /// </summary>
        private static readonly Type historyType = typeof(ContentPanelControl).Assembly.GetType("Quaretix.InShop.Designer.Modules.ContentPanel.AgendHistory");

        private static object call(object history, string member, params object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // With no arguments, a property of that name is read first; otherwise the methods are
            // searched.
            if (args.Length == 0 && historyType.GetProperty(member, flags) != null)
                return historyType.GetProperty(member, flags).GetValue(history);
            // Methods are matched by name and parameter count only, so among overloads with the
            // same count the first one GetMethods returns is used.
            foreach (MethodInfo method in historyType.GetMethods(flags))
                if (method.Name == member && method.GetParameters().Length == args.Length)
                    return method.Invoke(history, args);
            // A member that matches neither as a property nor as a method fails the test with its
            // name.
            throw new MissingMethodException(member);
        }

        private static int itemId(object item)
        {
            // The field is looked up on the entry's own runtime type.
            return (int)item.GetType().GetField("TreeItemId").GetValue(item);
        }

        // The navigator's back and forward buttons: each agenda opened is remembered once, back and
        // forward walk the remembered agendas, opening another one drops the way forward.
        [Fact]
        public void BackAndForwardWalkTheOpenedAgendas()
        {
            Guid module = Guid.NewGuid();
            // Passing true lets Activator use a non-public parameterless constructor.
            object history = Activator.CreateInstance(historyType, true);
            Assert.True((bool)call(history, "Add", module, 1, null));
            Assert.True((bool)call(history, "Add", module, 2, null));
            // Here an empty string counts the same as null, so adding entry 2 again is refused; a
            // different third argument, as in the next line, makes a new entry.
            Assert.False((bool)call(history, "Add", module, 2, string.Empty));   // the same agenda again
            Assert.True((bool)call(history, "Add", module, 2, "edit"));
            Assert.True((bool)call(history, "Add", module, 3, null));

            // The history is now 1, 2, 2 "edit", 3, with 3 current. PrevItem only looks back
            // without moving, since the three Undos that follow still step through 2 "edit", 2 and
            // 1.
            Assert.Equal(2, itemId(call(history, "PrevItem")));
            Assert.Equal(2, itemId(call(history, "Undo")));
            Assert.Equal(2, itemId(call(history, "Undo")));
            Assert.Equal(1, itemId(call(history, "Undo")));
            Assert.False((bool)call(history, "CanUndo"));
            // At the first entry, Undo returns null instead of moving.
            Assert.Null(call(history, "Undo"));

            // NextItem looks ahead without moving, then Redo moves to the plain 2; 2 "edit" and 3
            // are still ahead.
            Assert.Equal(2, itemId(call(history, "NextItem")));
            Assert.Equal(2, itemId(call(history, "Redo")));
            Assert.Equal(2, itemId(call(history, "Current")));
            Assert.True((bool)call(history, "CanRedo"));

            // Adding from the middle drops the entries ahead, leaving 1, 2, 4, so Undo from 4
            // lands on 2.
            Assert.True((bool)call(history, "Add", module, 4, null));
            Assert.False((bool)call(history, "CanRedo"));
            Assert.Equal(2, itemId(call(history, "Undo")));
        }
    }
}
