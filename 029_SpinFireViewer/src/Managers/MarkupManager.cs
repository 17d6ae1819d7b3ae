/*
 * Turns markup create and delete messages from the graphics model's event aggregator into
 * transactions pushed back onto that same model. The constructor subscribes the instance, so
 * handlers only run once the model is stored. Each handler skips messages flagged as undoing or
 * redoing, so replaying a transaction does not push a new one.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Transactions;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Transactions;

namespace SpinFire.Viewer.Managers;

public class MarkupManager:
  IHandle<MarkupCreatedMessage>,
  IHandle<DeleteMarkupMessage<DimensionModel>>,
  IHandle<DeleteMarkupMessage<NoteModel>>,
  IHandle<DeleteMarkupMessage<ShapeModel>>,
  IHandle<DeleteMarkupMessage<StampModel>>
{
  private readonly GraphicsModel _graphicsModel;

  public void Handle(MarkupCreatedMessage message)
  {
    // Placeholder markups are also kept out of the transaction history, not just undo and redo
    // replays.
    if(!message.IsUndoing && !message.IsRedoing &&
       message.MarkupModel is not PlaceholderModel
    )
    {
      _graphicsModel.Push(new CreateMarkupTransaction(message, _graphicsModel));
    }
  }

  /// <summary>
  /// The delete handlers differ only in markup type, so a new markup type needs its own IHandle
  /// interface and handler here to be recorded.
  /// </summary>
  public void Handle(DeleteMarkupMessage<DimensionModel> message)
  {
    if(!message.IsUndoing && !message.IsRedoing)
    {
      _graphicsModel.Push(new DeleteMarkupTransaction<DimensionModel>(message, _graphicsModel));
    }
  }

  public void Handle(DeleteMarkupMessage<NoteModel> message)
  {
    if(!message.IsUndoing && !message.IsRedoing)
    {
      _graphicsModel.Push(new DeleteMarkupTransaction<NoteModel>(message, _graphicsModel));
    }
  }

  public void Handle(DeleteMarkupMessage<ShapeModel> message)
  {
    if(!message.IsUndoing && !message.IsRedoing)
    {
      _graphicsModel.Push(new DeleteMarkupTransaction<ShapeModel>(message, _graphicsModel));
    }
  }

  public void Handle(DeleteMarkupMessage<StampModel> message)
  {
    if(!message.IsUndoing && !message.IsRedoing)
    {
      _graphicsModel.Push(new DeleteMarkupTransaction<StampModel>(message, _graphicsModel));
    }
  }

  public MarkupManager(GraphicsModel graphicsModel)
  {
    _graphicsModel = graphicsModel;

    // Subscribing last ensures the field is set before any message can reach a handler.
    _graphicsModel.Events.Subscribe(this);
  }
}
