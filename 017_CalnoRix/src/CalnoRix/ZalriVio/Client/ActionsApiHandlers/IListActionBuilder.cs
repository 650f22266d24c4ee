/*
 * Lists actions as JSON-ready records. It takes every instruction the factory returns for all
 * entity types, keeps only those the subclass's ActionFilter accepts, and projects each into an
 * anonymous object. That object carries handler flags, signature details and entity-type data.
 * Subclasses supply the filter and can raise InstructionChanged through ActionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;
using System.Data;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public abstract class ActionBuilderBase : IListActionsBuilder, IDisposable
    {
        public event EventHandler<InstructionEventArgs> InstructionChanged;

        /// <summary>
        /// Each chained Select calls a handler lookup once per instruction and carries the result
        /// forward, so every call happens once. ToArray makes the result a snapshot taken at call
        /// time.
        /// </summary>
        public IEnumerable <object> ListAll()
        {
            var instructions = GetInstructions();
           // For SBA instructions, category comes from ActionCategory and
           // publishForAllEntitiesTypes is true. has_parameters is false whenever there is no
           // event handler, because the signature is then null.
           return instructions
            .Select(i => new { i, aeh = i.GetActionEventHandler() })
            .Select(ih => new { ih, ah = ih.i.GetActionHandler() })
            .Select(r => new { r, sig = r.ih.aeh?.GetSignature(r.ih.i.ID) })
            .Select(i => new
            {
                ID = i.r.ih.i.ID,
                Name = i.r.ih.i.Title,
                description = i.r.ih.i.Description,
                category = i.r.ih.i.IsSBA ? i.r.ih.i.ActionCategory : i.r.ih.i.Category,
                publishForAllEntitiesTypes = i.r.ih.i.IsSBA,
                supportedEntities = GetAllowedEntityTypesNames(i.r.ih.i.AllowedEntityTypes).ToArray(),
                table = CalnoRix.ZalriVio.Schema.ZalriVioSchema.EntityTypeToTableName((eEntityType)i.r.ih.i.AtomicEntity),
                is_category_plugin = i.r.ah != null,
                is_plugin = i.r.ih.aeh != null,
                has_parameters = ( i.sig!=null &&(i.sig.Crednetials != null || i.sig.InParam.Count > 0 || i.sig.MessageInParam?.Count > 0 || i.sig.MessageOutParam?.Count >0)),
                has_ui_component = i.r.ih.aeh?.HasUIComponent ?? false,
                signature = SignatureBuilder.CreateSignatureInfo(i.r.ih.i, i.sig),
                atomic_entity = i.r.ih.i.AtomicEntity,
                legacyflags_allowedentitytypes = CalnoRix.ZalriVio.EntityTypeHelper.GetLegacyFlagsValue(i.r.ih.i.AllowedEntityTypes),
                allowedEntityTypes= i.r.ih.i.AllowedEntityTypes.Select(x=> (ulong)x).ToArray(),
                execution_context = (int)i.r.ih.i.ExecutionContext
            }).ToArray<object>();
        }

        /// <summary>
        /// Decides which instructions this builder exposes; GetInstructions applies it to every
        /// instruction.
        /// </summary>
        protected abstract bool ActionFilter(Instruction i);

        protected IEnumerable<Instruction> GetInstructions()
        {
            // Where is deferred, so the filter runs each time the sequence is enumerated.
            var instructions = InstructionFactory.CreateFactory().GetInstructionsByEntity(CalnoRix.ZalriVio.EntityTypes.All).Where(ActionFilter);
            return instructions;
        }

        private static IEnumerable<string> GetAllowedEntityTypesNames(EntityTypeSet allowedEntityTypes)
        {
            // A set equal to EntityTypes.All collapses to the single name "all" instead of listing
            // every table.
            if (allowedEntityTypes.Equals(EntityTypes.All))
                yield return "all";
            else
            {
                var schema = ZalriVioSchemaFactory.Schema;
                // Names come out in the schema's TableNames order, keeping only tables whose
                // entity type is in the set.
                foreach (var table in schema.TableNames)
                {
                    var entityType = ZalriVioSchema.TableNameToEntityType(table);
                    if (allowedEntityTypes.Contains(entityType))
                        yield return table;
                }
            }

        }

        protected void ActionChanged(InstructionEventArgs e)
        {
            // With no subscribers, the null-conditional call does nothing.
            InstructionChanged?.Invoke(this, e);
        }


        /// <summary>
        /// The base class holds nothing to release; subclasses override this.
        /// </summary>
        public virtual void Dispose()
        {
            
        }

    }
    public class InstructionEventArgs : EventArgs
    {
        public InstructionEventArgs(string info)
        {
            this.Info = info;
        }

        public string Info { get; private set; }
    }

}
